/*
 * Opens the tank-up-all-trains dialog only while the object is active. SetFriend toggles both
 * visibility and activity, with the logic inverted for the "menuGoHomeBtn" object, so after Awake
 * that button starts hidden and every other object starts shown.
 */
using UnityEngine;

public class TankUpAllTrainsDialogActivator : MonoBehaviour
{
    bool isActive = false;
    
    void Awake()
    {
        SetFriend(false);
    }
    
    public void Perform()
    {
        if(!isActive) return;
        DialogController.ShowTankUpAllTrainsDialog();
    }
    
    public void SetFriend(bool vis)
    {
        if(this.name == "menuGoHomeBtn")
        {
            (GetComponent("GUITexture") as GUITexture).enabled = vis;
            isActive = vis;
        }
        else
        {
            (GetComponent("GUITexture") as GUITexture).enabled = !vis;
            isActive = !vis;
        }
    }
}
