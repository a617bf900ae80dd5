/*
 * Handles a GUITexture button that grows slightly while the pointer is over it and, when clicked,
 * sends a Perform message. A click only registers the button with MouseHandler (value 100);
 * LateUpdate then sends the messages, shrinks the button and turns camera movement back on.
 * Hovering turns camera movement off and sets a static flag that other code can read. Input is
 * ignored while IsTouchAnimBtn reports the settings controls as busy or under the pointer, and
 * hover growth is skipped while a train or decor icon is being dragged.
 */
using System;
using UnityEngine;

public class GrowingButtonHandler : GUIMouseHandler
{
    /// <summary>
    /// Shared by all instances: set on enter and over, cleared on exit, but an exit that returns
    /// early leaves it set.
    /// </summary>
    private static bool isMouseOnButton = false;
    public static bool IsMouseOnButton()
    {
        return isMouseOnButton;
    }


    public bool centerAnchor;
    public bool hCenterAnchor;
    public bool grown;
    public bool isGrowing = true;
    public bool isSignalUpwards = true;
    public bool canSendSignals = true;
    private Vector2 buttonCenter;
    /// <summary>
    /// State for the public _GrowUp/_GrowDown pair; while it is set, GrowUp does nothing, so hover
    /// growth cannot stack on growth applied from outside.
    /// </summary>
    bool _grown;
    // Use this for initialization
    void Start()
    {
        base.OnStart();
        UpdatePosition();
    }


    public override void OnMouseClickedHandler()
    {
        if (!DialogBase.CanClickOnButton())
        {
            return;
        }
        if (IsTouchAnimBtn())
        {
            return;
        }
        // Buttons under the "SettingsBtns" parent ignore clicks while ControllerState is 0; the
        // button must have a parent here, or reading its name throws.
        if (TaskController.ControllerState == 0 && transform.parent.name == "SettingsBtns")
            return;
        MouseHandler.SetClickedObject(this, 100);
    }

    public void LateUpdate()
    {
        if (MouseHandler.GetClickedObject() == this)
        {
            MouseHandler.ResetClickedObject();
            // By default Perform goes up to the parents; with isSignalUpwards off, Perform and
            // then PerformBy (with the button's name) go only to this object. DontRequireReceiver
            // means nothing fails when no receiver exists.
            if (canSendSignals)
            {
                if (isSignalUpwards)
                {
                    SendMessageUpwards("Perform", SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    SendMessage("Perform", SendMessageOptions.DontRequireReceiver);
                    SendMessage("PerformBy", name, SendMessageOptions.DontRequireReceiver);
                }
            }
            GrowDown();

            // Camera movement is turned back on because OnMouseEnterHandler turned it off.
            CameraController.Instance.ActivateMove();
        }
    }

    public override void OnMouseOverHandler()
    {
        // Clears the base isClicked counter whenever the pointer is over the button while a train
        // or decor icon is being dragged.
        if (TrainIcon.isDragged || DecorIcon.isDragged)
            isClicked = 0;

        isMouseOnButton = true;
    }

    public override void OnMouseEnterHandler()
    {
        if (IsTouchAnimBtn())
        {
            return;
        }
        if (name.StartsWith("menu") && !MenuPanel.Instance.CheckClickPermission(name))
            return;
        if (TaskController.ControllerState == 0 && transform.parent.name == "SettingsBtns")
            return;
        if(TrainIcon.isDragged || DecorIcon.isDragged)
            return;

        SoundManagerController.PlaySound(SoundType.onOver);
        // Camera movement stays off while the pointer is on the button, until exit or a click.
        CameraController.Instance.DeactivateMove();

        if (isGrowing)
        {
            GrowUp();
        }
        isMouseOnButton = true;
    }

    

    public override void OnMouseExitHandler()
    {
        // GrowDown runs before the early returns, so the button always shrinks on exit even when
        // the rest is skipped.
        GrowDown();

        if (name.StartsWith("menu") && !MenuPanel.Instance.CheckClickPermission(name))
            return;

        if (TrainIcon.isDragged || DecorIcon.isDragged)
            return;

        CameraController.Instance.ActivateMove();

        isMouseOnButton = false;
    }

    public bool isGrown()
    {
        return grown;
    }

    /// <summary>
    /// Records the current center, then scales width and height by 1 + p and shifts left 1 px; the
    /// anchor flags move the rect back onto the old center. A 100x40 inset at (0,0) becomes 110x44,
    /// and centerAnchor moves it to x -5, y -2.
    /// </summary>
    private void GrowUp(float p = 0.1f)
    {
        if (!grown && !_grown)
        {
            buttonCenter = new Vector2((guiTexture.pixelInset.xMin + guiTexture.pixelInset.xMax) / 2.0f, (guiTexture.pixelInset.yMin + guiTexture.pixelInset.yMax) / 2.0f);
            Rect pi = guiTexture.pixelInset;
            pi.width *= (1 + p);
            pi.height *= (1 + p);
            pi.x -= 1;
            if (centerAnchor)
            {
                pi.x += buttonCenter.x - (pi.xMin + pi.xMax) / 2.0f;
                pi.y += buttonCenter.y - (pi.yMin + pi.yMax) / 2.0f;
            }
            if (hCenterAnchor)
            {
                pi.x += buttonCenter.x - (pi.xMin + pi.xMax) / 2.0f;
            }
            guiTexture.pixelInset = pi;
            grown = true;
        }
    }

    /// <summary>
    /// Undoes GrowUp by dividing by the same factor and shifting right 1 px, then recentres on the
    /// center stored when it grew; the same p must be used on both calls to get back the original
    /// size.
    /// </summary>
    private void GrowDown(float p = 0.1f)
    {
        if (grown)
        {
            Rect pi = guiTexture.pixelInset;
            pi.width /= (1 + p);
            pi.height /= (1 + p);
            pi.x += 1;
            if (centerAnchor)
            {
                pi.x += buttonCenter.x - (pi.xMin + pi.xMax) / 2.0f;
                pi.y += buttonCenter.y - (pi.yMin + pi.yMax) / 2.0f;
            }
            if (hCenterAnchor)
            {
                pi.x += buttonCenter.x - (pi.xMin + pi.xMax) / 2.0f;
            }
            guiTexture.pixelInset = pi;
            grown = false;
        }
    }

    /// <summary>
    /// Public version for other code: the same math as GrowUp, but tracked by _grown instead of
    /// grown, and it also overwrites buttonCenter.
    /// </summary>
    public void _GrowUp(float p = 0.1f)
    {
        if (!_grown)
        {
            buttonCenter = new Vector2((guiTexture.pixelInset.xMin + guiTexture.pixelInset.xMax) / 2.0f, (guiTexture.pixelInset.yMin + guiTexture.pixelInset.yMax) / 2.0f);
            Rect pi = guiTexture.pixelInset;
            pi.width *= (1 + p);
            pi.height *= (1 + p);
            pi.x -= 1;
            if (centerAnchor)
            {
                pi.x += buttonCenter.x - (pi.xMin + pi.xMax) / 2.0f;
                pi.y += buttonCenter.y - (pi.yMin + pi.yMax) / 2.0f;
            }
            if (hCenterAnchor)
            {
                pi.x += buttonCenter.x - (pi.xMin + pi.xMax) / 2.0f;
            }
            guiTexture.pixelInset = pi;
            _grown = true;
        }
    }

    public void _GrowDown(float p = 0.1f)
    {
        if (_grown)
        {
            Rect pi = guiTexture.pixelInset;
            pi.width /= (1 + p);
            pi.height /= (1 + p);
            pi.x += 1;
            if (centerAnchor)
            {
                pi.x += buttonCenter.x - (pi.xMin + pi.xMax) / 2.0f;
                pi.y += buttonCenter.y - (pi.yMin + pi.yMax) / 2.0f;
            }
            if (hCenterAnchor)
            {
                pi.x += buttonCenter.x - (pi.xMin + pi.xMax) / 2.0f;
            }
            guiTexture.pixelInset = pi;
            _grown = false;
        }
    }
    

    /// <summary>
    /// Returns true, blocking input, when the settings button exists and either SettingsBehaviour
    /// has no instance or its animation is running. It also returns true when the pointer (the
    /// first touch on mobile, otherwise the mouse) is inside the settings button and over the
    /// music, sound or help button. In every other case it returns false, including when there is
    /// no touch on mobile or no settings button.
    /// </summary>
    bool IsTouchAnimBtn()
    {
        GameObject musicBtn = GameObject.Find("b_music");
        GameObject soundBtn = GameObject.Find("c_sound");
        GameObject helpBtn = GameObject.Find("d_help");
        GameObject settingsBtn = GameObject.Find("a_settingsBtn_noanim");

        Rect musicRect;
        Rect soundBtnRect;
        Rect helpBtnRect;
        Rect settingsBtnRect;

        Vector2 touchPoint = new Vector2();

        if (Core.isMobile)
        {
            if (Input.touchCount == 0)
                return false;
            else
            {
                touchPoint.x = Input.GetTouch(0).position.x;
                touchPoint.y = Input.GetTouch(0).position.y;
            }
        }
        else
        {
            touchPoint.x = Input.mousePosition.x;
            touchPoint.y = Input.mousePosition.y;
        }


        if (settingsBtn != null)
        {
            if (SettingsBehaviour.Instance!=null)
             {
                if(SettingsBehaviour.Instance.localAnim.HasAnimations())
                return true;
             }
            else
            {
                return true ;
            }

            settingsBtnRect = settingsBtn.guiTexture.GetScreenRect();

            if (settingsBtnRect.Contains(touchPoint))
            {
                if (musicBtn != null)
                {

                    musicRect = musicBtn.guiTexture.GetScreenRect();
                    if (musicRect.Contains(touchPoint))
                    {
                        return true;
                    }
                }

                if (soundBtn != null)
                {
                    soundBtnRect = soundBtn.guiTexture.GetScreenRect();
                    if (soundBtnRect.Contains(touchPoint))
                    {
                        return true;
                    }
                }

                if (helpBtn != null)
                {
                    helpBtnRect = helpBtn.guiTexture.GetScreenRect();
                    if (helpBtnRect.Contains(touchPoint))
                    {
                        return true;
                    }
                }

                if (musicBtn == null && soundBtn == null && helpBtn == null)
                {
                    if (!SettingsBehaviour.itOpened())
                        return false;
                }

                if (musicBtn != null && soundBtn != null && helpBtn != null)
                {
                    if (SettingsBehaviour.itOpened())
                        return false;
                }
            }
            else
            {
                return false;
            }
        }

        return false;
    }
}
