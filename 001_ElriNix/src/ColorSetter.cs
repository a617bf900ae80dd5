using UnityEngine;

public class ColorSetter : MonoBehaviour
{
    void Start()
    {
        // Read once at start. Later changes to highlightColor are not applied.
        guiText.material.color = DialogBase.highlightColor;
    }

    // Update is called once per frame
    void Update()
    {
    }

}
