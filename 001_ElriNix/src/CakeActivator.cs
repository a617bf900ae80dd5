/*
 * Click target that reports a cake click to its parents: the click handler registers this object
 * with MouseHandler, and LateUpdate, finding itself registered, clears the registration and sends
 * onCake upwards.
 */
using UnityEngine;

public class CakeActivator : MouseHandler
{
    private static bool isMouseOnBeep = false;
    public static bool IsMouseOnBeep()
    {
        return false;
    }

    override public void OnMouseClickedHandler()
    {
        MouseHandler.SetClickedObject(this, 15);
    }

    override public void OnMouseExitHandler()
    {
        isMouseOnBeep = false;
    }

    override public void OnMouseEnterHandler()
    {
        isMouseOnBeep = true;
    }

    override public void OnMouseOverHandler()
    {
        isMouseOnBeep = true;
    }

    public void LateUpdate()
    {
        if (MouseHandler.GetClickedObject() == this)
        {
            // Cleared before sending, so one click is handled only once.
            MouseHandler.ResetClickedObject();

            SendMessageUpwards("onCake");
        }
    }

    void Update()
    {
        UpdatePosition();
        OnUpdate();
    }
}
