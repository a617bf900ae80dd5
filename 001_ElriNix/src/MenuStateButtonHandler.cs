/*
 * Passes a button's Perform on to its parent as ActivateState with the button's name, and shows
 * either only the go-home button or the others, depending on a bool flag.
 */
using UnityEngine;


public class MenuStateButtonHandler : MonoBehaviour
{
    public void SetVisibility()
    {
        SetFriend(Core.userInfoReset);
    }



    public void Perform()
    {
        if (transform.parent != null)
            transform.parent.gameObject.SendMessage("ActivateState", name);

    }


    public void SetFriend(bool vis)
    {
        if (name == "menuGoHomeBtn")
        {
            guiTexture.enabled = vis;
        }
        else
        {
            guiTexture.enabled = !vis;
        }
    }
}
