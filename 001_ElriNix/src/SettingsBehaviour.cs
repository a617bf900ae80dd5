/*
 * Slides a settings panel's child buttons open and closed along the x axis. Start lays out every
 * child's GUITexture for the current screen size and hides the children whose names lack "noanim",
 * which are the only ones that animate. Perform picks a direction from whether the music, sound
 * and help buttons can be found and from the shared isOpen flag, then queues one LinearAnimation
 * per animated child. Update steps those animations each frame and, once they finish, either sets
 * isOpen or hides the buttons again. The static OnActivate lets other code close an open panel
 * through the first instance that ran Start.
 */
using UnityEngine;

public class SettingsBehaviour : MonoBehaviour
{
    public static SettingsBehaviour Instance = null;
    /// <summary>
    /// Set by Update only after an animation finishes, so it lags behind isOpened while buttons are
    /// still moving.
    /// </summary>
    private static bool isOpen;
    private float valAnimInit;
    private float valAnimFin;
    /// <summary>
    /// Direction of the last queued animation: -1 while opening or open, 1 while closing or closed;
    /// starts at 1 to match the hidden state.
    /// </summary>
    private int isOpened = 1; //-1 - no - 1 - yes
    /// <summary>
    /// Static, so the friends-mode shift in Start is applied only once across instances; any Start
    /// without Core.userInfoReset clears it.
    /// </summary>
    private static bool isOffsetFriendsMode = false;

    public static bool itOpened()
    {
        return isOpen;
    }

    public static void OnActivate()
    {
        // Forcing skips the small-screen menu check in Perform; with the panel open, the buttons
        // can be found, so Perform turns toward closing.
        if (Instance != null && isOpen)
            Instance.Perform(true);
    }

    //-----------------------------------------------
    //	Animation stuffs
    //-----------------------------------------------
    Transform _myTransform;
    Transform myTransform
    {
        get {
            // Caches the component lookup on first use.
            if(_myTransform == null)
                _myTransform = transform;
            return _myTransform;
        }
    }
    
    public LinearAnimation localAnim;
    LinearAnimation anim = new LinearAnimation();

    void Start()
    {
        if(Instance == null)
            Instance = this;
        
        // The first child's x is the anchor: opened children fan out from it and closed ones all
        // return to it.
        valAnimInit = myTransform.GetChild(0).guiTexture.pixelInset.x;
        
        for(int i = 0; i < myTransform.childCount; i++)
        {
            // Animated buttons start hidden; Perform shows them when opening.
            if(!myTransform.GetChild(i).name.Contains("noanim"))
                myTransform.GetChild(i).active = false;
            float iPhoneOffsetY = 0;
            // Subtracted from y below: 22 at widths up to 480, -20 up to 800, -25 up to 854, 12 at
            // exactly 1136, otherwise 0.
            if(Screen.width <= 480)
                iPhoneOffsetY = 22;
            else if(Screen.width <= 800)
                iPhoneOffsetY = -20;
            else if(Screen.width <= 854)
                iPhoneOffsetY = -25;
            else if(Screen.width == 1136)
                iPhoneOffsetY = 12;
            if(myTransform.GetChild(i).name == "k_blog_noanim" && Screen.width > 480)
            {
                GUITexture texture = myTransform.GetChild(i).guiTexture;
                texture.pixelInset = new Rect(texture.pixelInset.x,
                                              texture.pixelInset.y - 48,
                                              texture.pixelInset.width,
                                              texture.pixelInset.height); 
            }
            if(Screen.width <= 480 && myTransform.GetChild(i).name == "j_gamecenter_noanim")
            {
                GUITexture texture = myTransform.GetChild(i).guiTexture;
                texture.pixelInset = new Rect(texture.pixelInset.x - 40,
                                              texture.pixelInset.y + 35,
                                              texture.pixelInset.width,
                                              texture.pixelInset.height); 
            }
            
            if(myTransform.GetChild(i).name == "e_saveUserInfo_noanim")
            {
                Transform save = myTransform.GetChild(i);
                save.active = Core.isDebug;
            }
            
            if(myTransform.GetChild(i).name == "k_wishs_noanim")
            {
                float dY = 0;
                float defaultDsize = 1;
                GUITexture texture = myTransform.GetChild(i).guiTexture;
                // Moves the wishes entry by a tenth of the gap between the screen height and 768,
                // so a height of 640 lowers y by 12.8; a defaultDsize of 1 leaves the formula
                // unscaled.
                dY = texture.pixelInset.y / defaultDsize - (768 - Screen.height) / 10f * defaultDsize;
                texture.pixelInset = new Rect(texture.pixelInset.x,
                                              dY,
                                              texture.pixelInset.width,
                                              texture.pixelInset.height);
            }
            if(myTransform.GetChild(i).guiTexture != null)
            {
                // Extra y offset on top of iPhoneOffsetY; at width 1024 it is -10, so with
                // iPhoneOffsetY 0 the y rises by 10, while at width 480 a normal button drops by
                // 22 + 3 = 25.
                int dY = 3;
                if(myTransform.GetChild(i).name == "k_blog_noanim" && (Screen.width <= 480))
                {
                    dY = 5;
                }
                if(Screen.width == 854)
                {
                    dY = 10;
                }
                if(Screen.width >= 1024)
                {
                    dY = - 10;
                }
                GUITexture texture = myTransform.GetChild(i).guiTexture;
                texture.pixelInset = new Rect(texture.pixelInset.x,
                                              texture.pixelInset.y - iPhoneOffsetY - dY,
                                              texture.pixelInset.width,
                                              texture.pixelInset.height);
            }
        }
        
        // On screens wider than 480, every child except the blog ones drops 45 more; this loop
        // reads guiTexture with no null check, so each such child needs one.
        if(Screen.width > 480)
        {
            foreach(Transform t in myTransform)
            {
                if(!t.name.Contains("blog"))
                {
                    Rect restPosition = t.guiTexture.pixelInset;
                    restPosition.y -= (45);
                    t.guiTexture.pixelInset = restPosition;
                }
            }
        }
        
        localAnim = anim;
        
        // Raises all children except the wishes entry by 130, or by 70 on widths up to 480, only
        // once until a Start without the reset flag clears isOffsetFriendsMode.
        if(Core.userInfoReset) //мы переходим между режимами друзей
        {
            if(!isOffsetFriendsMode)
            {
                isOffsetFriendsMode = true;
                for(int i = 0; i < myTransform.childCount; i++)
                {
                    if(myTransform.GetChild(i).name != "k_wishs_noanim")
                    {
                        Rect restPosition = myTransform.GetChild(i).guiTexture.pixelInset;
                        myTransform.GetChild(i).guiTexture.pixelInset = new Rect(restPosition.x, restPosition.y +
                                        (Screen.width > 480 ? 130 : 70), restPosition.width, restPosition.height);
                    }
                }
            }
        }
        else
        {
            isOffsetFriendsMode = false;
        }
    }
    
    void Perform()
    {
       Perform(false); 
    }
    
    void Perform(bool force)
    {
        // Ignores non-forced calls while the menu panel is showing on a screen less than 480
        // pixels high.
        if(Screen.height < 480 && MenuPanel.IsShowing() && !force)
        {
            return;
        }
        
        if(!isOpen)
            SoundManagerController.PlaySound(SoundType.noSound);
        
        // GameObject.Find only returns active objects, so these are null while the panel is closed
        // and its buttons are hidden.
        GameObject music = GameObject.Find("b_music");
        GameObject sound = GameObject.Find("c_sound");
        GameObject help = GameObject.Find("d_help");
        
        int prevState = isOpened;
        
        // Direction changes only when no animation is running and the visible buttons agree with
        // isOpen; otherwise isOpened keeps its value and the early return below drops the call.
        if(localAnim != null && !localAnim.HasAnimations())
        {
            if(music == null && sound == null && help == null && SettingsBehaviour.itOpened() == false)
                isOpened = -1;
            
            if(music != null && sound != null && help != null && SettingsBehaviour.itOpened() == true)
                isOpened = 1;
        }
        
        if(prevState == isOpened)
            return;
        
        for(int objIndex = 0; objIndex < myTransform.childCount; objIndex++)
        {
            if(isOpened == -1)
            {
                // Opening spreads children 55 pixels apart, scaled by width; at 1024 wide child 2
                // targets valAnimInit - 110, and at 512 wide it targets valAnimInit - 55.
                float interval = (55f * (Screen.width / 1024f));
                valAnimFin = valAnimInit - (interval) * objIndex;
            }
            else
            {
                valAnimFin = valAnimInit;
            }
            
            if(!myTransform.GetChild(objIndex).name.Contains("noanim"))
            {
                if(!isOpen)
                    myTransform.GetChild(objIndex).active = true;
                // Starts a LinearAnimation keyed by the child's name from its current x toward
                // valAnimFin; Update finds it again by that name.
                anim.Animate(myTransform.GetChild(objIndex).name, myTransform.GetChild(objIndex).guiTexture.pixelInset.x, myTransform.GetChild(objIndex).guiTexture.pixelInset.x, valAnimFin, 200);
            }
        }
    }
    
    void Update()
    {
        if(localAnim != null)
        {
            if(localAnim.HasAnimations())
            {
                foreach(Transform buttonTransform in myTransform)
                {
                    // Only children with a queued animation move; DoStep returns the next x, and
                    // only x changes.
                    if(anim.animObjects.Contains(buttonTransform.name))
                    {
                        float xNew = anim.DoStep(buttonTransform.name);
                        
                        Rect newPosition = new Rect(xNew, buttonTransform.guiTexture.pixelInset.yMin,
                                                    buttonTransform.guiTexture.pixelInset.width, buttonTransform.guiTexture.pixelInset.height);
                        
                        buttonTransform.guiTexture.pixelInset = newPosition;
                    }
                }
            }
            else
            {
                // After the opening animation ends the panel counts as open; after closing, the
                // animated buttons are hidden and their animations deactivated.
                if(isOpened == -1)
                {
                    isOpen = true;
                }
                else if(isOpen)
                {
                    for(int i = 0; i < myTransform.childCount; i++)
                    {
                        if(!myTransform.GetChild(i).name.Contains("noanim"))
                        {
                            myTransform.GetChild(i).active = false;
                            localAnim.Deactivate(myTransform.GetChild(i).name);
                        }
                    }
                    isOpen = false;
                }
            }
        }
    }
}
