/*
 * Base behaviour for in-game dialogs, holding the layout, scale and button state that subclasses
 * fill in. Activation registers the dialog with DialogController. Deactivation does the rest: it
 * clears the arrow flags, notifies the TaskController object, runs the share hook for each network
 * whose button was clicked and whose login holds, checks the banned flag and stamps
 * lastTimeDialogClosed, which CanClickOnButton compares against. Tutorial arrow settings and
 * textures are static, so all dialogs share them, and SetTaskArrow loads them lazily before
 * drawing. The social helpers build localized messages through _Social and, after posting, report
 * the stored per-network rewards to MainSocialController.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DialogBase : MonoBehaviour
{
	protected const float scaleToMaxDuration = 1.25f;
	protected const float scaleToNormDuration = 0.25f;
	
	/// <summary>
	/// Channels are 0–255 values divided by 255, so labelColor is (87, 42, 6) in byte terms; these
	/// are public statics, so a change recolours every dialog.
	/// </summary>
	public static Color labelColor = new Color(87f / 255f, 42f / 255f, 6f / 255f, 1f);
	public static Color highlightColor = new Color(243f / 255f, 232f / 255f, 168f / 255f, 1f);
	public static Color mediumHighlightColor = new Color(165f / 255f, 154f / 255f, 90f / 255f, 1f);
	public static Color negativeHighlightColor = new Color(255f / 255f, 133f / 255f, 67f / 255f, 1f);
	public static Color shadowColor = new Color(49f / 255f, 20f / 255f, 6f / 255f, 1f);
	
	/// <summary>
	/// Static, so one custom arrow setting is shared by all dialogs; SetCustomArrowParameters is
	/// the only writer here.
	/// </summary>
	protected static Vector2 arrowPosition = new Vector2(0f, 0f);
	protected static string arrowText_1 = string.Empty;
	protected static string arrowText_2 = string.Empty;
	protected static float arrowFlip = 0f;
	protected static float arrowTextFlip = 0f;
	
	protected static GUISkin textSkin = null;
	
	/// <summary>
	/// Set by onDeactivated from Core.getTime(); at its start value of 0, CanClickOnButton is true
	/// once Core.getTime() reaches 300.
	/// </summary>
	public static Double lastTimeDialogClosed = 0.0;
	
    protected string title = string.Empty;
    protected int title_koef = 28;
    /// <summary>
    /// -1 marks a bound as unset; GetWindowRect returns the bounds as they stand, so an unset
    /// dialog yields Rect(-1, -1, -1, -1).
    /// </summary>
    protected float left = -1;
    protected float right = -1;
    protected float top = -1;
    protected float bottom = -1;
    protected float width = -1;
    protected float height = -1;
    protected Rect rect = new Rect(0, 0, 1024, 768);
    protected bool animate = true;
    protected float scaleMin = 0.5f;
    protected float scaleNorm = 1;
    protected float scaleMax = 1.15f;
    protected float scaleForResolution = 1f;
    protected bool isActive = false;
    public int ID = 0;
    public int typeDialog = 0;
    public bool isOK = true;
    public bool isNO = true;
    protected Rect titleRect;
    protected bool hasGirl = false;
    protected float markupWidth = 0;
    protected float markupHeight = 0;
    protected float posFonX = 0;
    protected float posFonY = 0;

    protected float animationTime = 0;
    protected float scale = 0;
    protected bool started = false;
    protected Vector3 position;
    protected bool isScaledToMax = false;
    protected Rect TopDialogRealrect;

    protected Vector2 OkBtnCoord;
    protected Vector2 NoBtnCoord;
    protected Rect OkBtnRect;
    protected Rect _OkBtnRect;
    protected Rect NoBtnRect;
    protected Rect _NoBtnRect;
    protected bool isButtonsInited = false;

    /// <summary>
    /// Per-network click flags and rewards: onDeactivated reads the flags to decide which share
    /// hook runs, and the post methods pass the rewards on. This class never changes them from
    /// their defaults.
    /// </summary>
    protected bool fbClicked = false;
    protected Rect fbButtonRect;
    protected bool fbButtonHighlight = false;
    protected int fbSilverReward = 0;
    protected int fbGoldReward = 0;
    protected int fbExpReward = 0;

    protected bool twClicked = false;
    protected Rect twButtonRect;
    protected bool twButtonHighlight = false;
    protected int twSilverReward = 0;
    protected int twGoldReward = 0;
    protected int twExpReward = 0;

    protected bool vkClicked = false;
    protected Rect vkButtonRect;
    protected bool vkButtonHighlight = false;
    protected int vkSilverReward = 0;
    protected int vkGoldReward = 0;
    protected int vkExpReward = 0;

    protected bool touchedOutside = false;
    protected bool ShouldDeactivate = false;
    protected bool keepOpenedOnTouchedOutside = false;
    protected bool hasSpecificRegionForTouch = false;
    
    protected bool doShowArrowOnGetItDone = false;
    protected bool doShowArrowOnOk = false;
    protected bool doShowCustomArrow = false;

    protected static Texture helpGirl;
    protected static Texture TaskPointerArrow ;
    protected LinearAnimation TaskPointerArrowAnim;
    /// <summary>
    /// Added to the y of both task arrows; this class only reads it, so it stays 0 unless changed
    /// elsewhere.
    /// </summary>
    protected float TaskPointerArrowOffset = 0;
	
    public Rect GetWindowRect()
    {
        return new Rect(left, top, width, height);
    }
    
    public bool IsAnimated { get { return animate; } }
    
    /// <summary>
    /// Current animated scale times the resolution factor, e.g. scale 1.15 with scaleForResolution
    /// 0.8 gives 0.92.
    /// </summary>
    public float GetScale()
    {
        return scale * scaleForResolution;
    }
    
    public Vector3 GetPosition()
    {
        return position;
    }
    
    public void SetArrowOnGetItDone(bool active)
    {
        doShowArrowOnGetItDone = active;
    }
    
    public void SetArrowOnOk(bool active)
    {
        doShowArrowOnOk = active;
    }
    
    public void SetCustomArrow(bool active)
    {
        doShowCustomArrow = active;
    }
    
    /// <summary>
    /// Passes -1 as the text flip, so the text flip always follows _flip.
    /// </summary>
    public static void SetCustomArrowParameters(Vector2 _position, string _text_1, string _text_2, float _flip = 0f)
    {
        SetCustomArrowParameters(_position, _text_1, _text_2, _flip, -1f);
    }
    
    public static void SetCustomArrowParameters(Vector2 _position, string _text_1, string _text_2, float _flip, float _text_flip)
    {
        // -1 is a sentinel: (_flip 1, _text_flip -1) stores 1 for both.
        if (_text_flip == -1f)
        {
            _text_flip = _flip;
        }
        
        // Identical arguments return early, so calling this every frame skips the assignments and
        // the skin check.
        if ((arrowPosition == _position) &&
			(arrowText_1 == _text_1) &&
			(arrowText_2 == _text_2) &&
			(arrowFlip == _flip) &&
			(arrowTextFlip == _text_flip))
        {
            return;
        }
        
        arrowPosition = _position;
        arrowText_1 = _text_1;
        arrowText_2 = _text_2;
        arrowFlip = _flip;
        arrowTextFlip = _text_flip;
        
        // Loaded only once; the as-cast yields null if the asset is not a GUISkin, and then the
        // next changing call tries again.
        if (textSkin == null)
        {
			textSkin = Resources.Load("GUIStyles/EmptyStyleBig") as GUISkin;
        }
    }
    
    /// <summary>
    /// Fixed x of 600; subtracting the texture height puts the arrow's bottom edge at 270 +
    /// TaskPointerArrowOffset.
    /// </summary>
    protected void DrawArrowOnGetItDone()
    {
        if (doShowArrowOnGetItDone)
        {
            // Must come first, because TaskPointerArrow is read for its size and is null until
            // loaded.
            SetTaskArrow();
            float offset = 600f;
            GUI.DrawTexture(new Rect(offset, 270 + TaskPointerArrowOffset - TaskPointerArrow.height, TaskPointerArrow.width, TaskPointerArrow.height), TaskPointerArrow);
        }
    }
    
    protected void DrawArrowOnOk()
    {
        if (doShowArrowOnOk)
        {
            SetTaskArrow();
            // Centres the arrow over the OK button with its bottom at the button's top plus the
            // offset, e.g. a 200-wide button at x 100 with a 40-wide arrow puts it at x 180.
            GUI.DrawTexture(new Rect(OkBtnRect.x + (OkBtnRect.width - TaskPointerArrow.width) * 0.5f, OkBtnRect.y + TaskPointerArrowOffset - TaskPointerArrow.height, TaskPointerArrow.width, TaskPointerArrow.height), TaskPointerArrow);
        }
    }
    
    /// <summary>
    /// Each load is checked separately, so a failed one is retried on the next call; the textures
    /// are shared by all dialogs, while the animation is per dialog.
    /// </summary>
    protected void SetTaskArrow()
    {
        if (helpGirl == null)
        {
            helpGirl = Core.loadTexture("GUI/task/helpgirl");
        }
        if (TaskPointerArrow == null)
        {
            TaskPointerArrow = Core.loadTexture("GUI/task/task_arrow");
        }
        if (TaskPointerArrowAnim == null)
        {
            TaskPointerArrowAnim = new LinearAnimation();
            TaskPointerArrowAnim.Animate("TaskArrow", 0, 0, -8, 32, false, true);
        }
    }
    
	/// <summary>
	/// Found by name on first access and cached; while no object has that name, Find runs again on
	/// every access.
	/// </summary>
	GameObject _taskController = null;
	private GameObject taskController
	{
		get
		{
			if (_taskController == null) _taskController = GameObject.Find("TaskController");
			return _taskController;
		}	
	}
	
    /// <summary>
    /// Activate calls this; an override that skips the base call leaves the dialog unregistered and
    /// isActive false.
    /// </summary>
    protected virtual void onActivated()
    {
        isActive = true;
        DialogController.AddDialog(this);
    }

    /// <summary>
    /// The custom arrow is cleared only when this dialog is on top, and that check comes before
    /// RemoveDialog; the OK arrow is cleared either way.
    /// </summary>
    protected virtual void onDeactivated()
    {
        if (DialogController.TopDialog() == this)
        {
            SetCustomArrow(false);
        }

        SetArrowOnOk(false);

        isActive = false;
        DialogController.RemoveDialog(this);
				
		// DontRequireReceiver keeps Unity from logging an error when no component there has
		// OnDialogClosed.
		taskController.SendMessage("OnDialogClosed", SendMessageOptions.DontRequireReceiver);
		
        // The three networks are checked independently at close time, so more than one share hook
        // can run.
        if (fbClicked && IsLoggedOnFacebook())
        {
            OnShareFacebook();
        }

        if (twClicked && IsLoggedOnTwitter())
        {
            OnShareTwitter();
        }

        if (vkClicked && IsLoggedOnVkontakte())
        {
            OnShareVkontakte();
        }

        CheckCheater();

        // Stamped after the hooks and the ban check, so the click cooldown starts when closing
        // finishes.
        lastTimeDialogClosed = Core.getTime();
    }
    
    /// <summary>
    /// E.g. with a close at 10000, this is false at 10200 and true from 10300 on.
    /// </summary>
    public static bool CanClickOnButton()
	{
		return ((Core.getTime() - lastTimeDialogClosed) >= 300);
	}
	
	public virtual void AddButton(string btnName, Rect btnRect)
	{
	}
	
	public virtual void RemoveButton(string btnName)
	{
	}

    public virtual void Activate()
    {
        onActivated();
    }

    public virtual void Deactivate()
    {
        // Camera movement is re-enabled before the deactivation steps run.
        CameraController.Instance.ActivateMove();
        onDeactivated();
    }

    void CheckCheater()
    {
        // Reads user.banned from the real user info; a true value exits the app through
        // JavaConnector and Application.Quit.
        if (Convert.ToBoolean(((Hashtable)Core.getRealUserInfo()["user"])["banned"]))
        {
            JavaConnector.OnUnityExit();
            Application.Quit();
        }
    }

	/// <summary>
	/// Shortcut for Initializer.Localize, used by _Social and the connect methods.
	/// </summary>
	public static string _(string locId)
	{
		return Initializer.Localize(locId);
	}
	
    public virtual void OnGuiHandler()
    {
        
    }
		
	public virtual void onPushDown()
	{
		
	}
	
	public virtual void onPopUp()
	{
		
	}
	
    /// <summary>
    /// OK and NO share this default of click sound plus Deactivate; an override that skips the base
    /// call leaves the dialog active.
    /// </summary>
    public virtual void OnOkBtnClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        Deactivate();
    }

    public virtual void OnNoBtnClicked()
    {
        SoundManagerController.PlaySound(SoundType.onClick);
        Deactivate();
    }
	
	public virtual void ForceUpdate()
	{
		
	}
	
    protected bool IsLoggedOnVkontakte()
    {
        return MainSocialController.IsVkTokenAvailable();
    }

    protected bool IsLoggedOnFacebook()
    {
        return MainSocialController.IsFacebookLoggedIn();
    }

    protected bool IsLoggedOnTwitter()
    {
        return MainSocialController.IsTwitterLoggedIn();
    }

    protected void ConnectVkontakte(string bonusCode)
    {
		// The localized vkNowIPlaying text, plus the vkNowIPlayingMyId format filled with
		// bonusCode when a code is given; a null or empty code adds nothing.
		MainSocialController.OnLoginVkontakteWithMessage(_Social("vkNowIPlaying") + (string.IsNullOrEmpty(bonusCode) ? string.Empty : string.Format(_("vkNowIPlayingMyId"), bonusCode)), _Social("gameName"), _Social("fbLink"), _Social("fbGameDescription"), _Social("fbIconLink"), _Social("fbNowIPlayingCaption"));
    }

    protected void ConnectFacebook(string bonusCode)
    {
		MainSocialController.LoginFacebookWithMessage(_Social("fbNowIPlaying") + (string.IsNullOrEmpty(bonusCode) ? string.Empty : string.Format(_("fbNowIPlayingMyId"), bonusCode)), _Social("gameName"), _Social("fbLink"), _Social("fbGameDescription"), _Social("fbIconLink"), _Social("fbNowIPlayingCaption"));
    }

    protected void DisconnectFacebook()
    {
        MainSocialController.LogoutFacebook();
    }

    protected void ConnectTwitter(string bonusCode)
    {
		// A call within 2000 Core.getTime units of the last accepted one is dropped; timeLastClick
		// starts at 0, so the first call passes once getTime exceeds 2000.
		if ((Core.getTime() - timeLastClick) > 2000)
		{
			timeLastClick = Core.getTime();
			MainSocialController.LoginTwitter(_Social("twNowIPlaying") + (string.IsNullOrEmpty(bonusCode) ? string.Empty : string.Format(_("twNowIPlayingMyId"), bonusCode)));
		}
    }

    protected void DisconnectTwitter()
    {
        // In the editor the logout is skipped, and the share methods skip both the post and the
        // reward report.
        if (Application.isEditor)
        {
            return;
        }

        MainSocialController.LogoutTwitter();
    }

    protected void ShareVkontakte(string _message, string _name, string _link, string _description, string _picture, string _caption, int _postType)
    {
		if (Application.isEditor)
        {
            return;
        }
		
		MainSocialController.PostCustomMessageVkontakte(_message, _name, _link, _description, _picture, _caption, _postType);		
        // Rewards are reported straight after the post call; no result from the post is checked
        // here.
        MainSocialController.OnAddVKRewards(vkSilverReward, vkGoldReward, vkExpReward);
    }

    protected void ShareFacebook(string _message, string _name, string _link, string _description, string _picture, bool _randomFriend, string _caption, int _postType)
    {
		if (Application.isEditor)
        {
            return;
        }
		
        _randomFriend = false;
		
        if (!_randomFriend)
        {
            MainSocialController.PostMessageFacebook(_message, _name, _link, _description, _picture, _caption, _postType);            
        }
        else
        {
            MainSocialController.PostMessageToRandomFriendFacebook(_message, _name, _link, _description, _picture, _caption);
        }
        
        MainSocialController.OnAddFBRewards(fbSilverReward, fbGoldReward, fbExpReward);
    }

    protected void PostActionFacebook(string obj, string action, string title, string message)
    {
        PostActionFacebook(obj, action, title, message, string.Empty, string.Empty, null);
    }

    protected void PostActionFacebook(string obj, string action, string title, string message, string p0)
    {
        PostActionFacebook(obj, action, title, message, p0, string.Empty, null);
    }

    protected void PostActionFacebook(string obj, string action, string title, string message, string p0, string p1, Dictionary<string, string> extraParams)
    {
		// Only the three platform codes below add the typecall query; for any other code, only the
		// p0, p1 and extra parts are appended.
		string url = "http://myrailway.example/fbaction.php";
		
		if (DataServerCS.GetPlatformCode() == "p")
		{
			// The branches differ only in the typecall prefix before obj; title, message and
			// locale are concatenated as they are.
			url = url + "?typecall=railwaygameiosphone:" + obj + "&object=" + title + "&lang=" + Initializer.locale + "&platform=" + DataServerCS.GetPlatformCode() + "&message=" + message;
		}
		else if (DataServerCS.GetPlatformCode() == "i")
		{
			url = url + "?typecall=railwaygameios:" + obj + "&object=" + title + "&lang=" + Initializer.locale + "&platform=" + DataServerCS.GetPlatformCode() + "&message=" + message;
		}
		else if (DataServerCS.GetPlatformCode() == "a")
		{
			url = url + "?typecall=railwaygame:" + obj + "&object=" + title + "&lang=" + Initializer.locale + "&platform=" + DataServerCS.GetPlatformCode() + "&message=" + message;
		}
		
		if (!string.IsNullOrEmpty(p0))
		{
			url = url + "&p0=" + p0;
		}
		
		if (!string.IsNullOrEmpty(p1))
		{
			url = url + "&p1=" + p1;
		}

        if (extraParams != null)
        {
            foreach (KeyValuePair<string, string> extraParam in extraParams)
            {
                // Pairs with an empty key or value are skipped; the order follows the dictionary's
                // enumeration.
                if (!string.IsNullOrEmpty(extraParam.Key) && !string.IsNullOrEmpty(extraParam.Value))
                {
                    url = url + "&" + extraParam.Key + "=" + extraParam.Value;
                }
            }
        }

        // action goes only to MainSocialController and is not put into the URL.
        MainSocialController.PostActionFacebook(url, obj, action);
        MainSocialController.OnAddFBRewards(fbSilverReward, fbGoldReward, fbExpReward);
    }

    protected void PostNotificationFacebook(string message, string param, string otherParam)
    {
        MainSocialController.PostNotificationFacebook(message, param, otherParam);
        MainSocialController.OnAddFBRewards(fbSilverReward, fbGoldReward, fbExpReward);
    }

    protected void GetAllFacebookNotifications()
    {
        MainSocialController.GetAllFacebookNotifications();
        
		// The coroutine runs on DataServerCS.Instance rather than on this dialog, so disabling
		// this dialog does not stop it.
		DataServerCS.Instance.StartCoroutine(DataServerCS.begStatus());
    }

    protected void ShareTwitter(string _message, int _postType)
    {
        if (Application.isEditor)
        {
			ESDebug.Log("ShareTwitter(" + _message + ")");
            return;
        }

        MainSocialController.ShareTwitter(_message, _postType);
        MainSocialController.OnAddTWRewards(twSilverReward, twGoldReward, twExpReward);
    }
	
	/// <summary>
	/// onDeactivated calls these only after a click and a live login; the base versions do nothing.
	/// </summary>
	protected virtual void OnShareFacebook()
	{
		
	}
	
	protected virtual void OnShareTwitter()
	{
		
	}
	
	protected virtual void OnShareVkontakte()
	{
		
	}
	
    /// <summary>
    /// Each overload adds one default (checkbox true, then rewardOnBottom false) and ends at the
    /// six-argument version, which does nothing in this class.
    /// </summary>
    protected void AddFBButton(Vector2 _fbButtonPos, int silverReward = 0, int goldReward = 0, int expReward = 0)
    {
        AddFBButton(_fbButtonPos, silverReward, goldReward, expReward, true);
    }

    protected virtual void AddFBButton(Vector2 _fbButtonPos, int silverReward, int goldReward, int expReward, bool checkbox)
    {
        AddFBButton(_fbButtonPos, silverReward, goldReward, expReward, checkbox, false);
    }
	
    protected virtual void AddFBButton(Vector2 _fbButtonPos, int silverReward, int goldReward, int expReward, bool checkbox, bool rewardOnBottom)
    {

    }

    /// <summary>
    /// Same overload chain as AddFBButton, for Twitter.
    /// </summary>
    protected virtual void AddTWButton(Vector2 _twButtonPos, int silverReward = 0, int goldReward = 0, int expReward = 0)
    {
        AddTWButton(_twButtonPos, silverReward, goldReward, expReward, true);
    }

    protected virtual void AddTWButton(Vector2 _twButtonPos, int silverReward, int goldReward, int expReward, bool checkbox)
    {
        AddTWButton(_twButtonPos, silverReward, goldReward, expReward, checkbox, false);
    }

    protected virtual void AddTWButton(Vector2 _twButtonPos, int silverReward, int goldReward, int expReward, bool checkbox, bool rewardOnBottom)
    {

    }

    /// <summary>
    /// Same overload chain as AddFBButton, for VK.
    /// </summary>
    protected virtual void AddVKButton(Vector2 _vkButtonPos, int silverReward = 0, int goldReward = 0, int expReward = 0)
    {
        AddVKButton(_vkButtonPos, silverReward, goldReward, expReward, true);
    }

    protected virtual void AddVKButton(Vector2 _vkButtonPos, int silverReward, int goldReward, int expReward, bool checkbox)
    {
        AddVKButton(_vkButtonPos, silverReward, goldReward, expReward, checkbox, false);
    }

    protected virtual void AddVKButton(Vector2 _vkButtonPos, int silverReward, int goldReward, int expReward, bool checkbox, bool rewardOnBottom)
    {

    }

	/// <summary>
	/// Time of the last accepted ConnectTwitter call, kept per dialog instance.
	/// </summary>
	double timeLastClick = 0;
	
	/// <summary>
	/// Adds "Android" to the key before localizing, e.g. "gameName" looks up "gameNameAndroid".
	/// </summary>
	public static string _Social(string str)
	{
		return DialogBase._(str + "Android");
	}
	
	/// <summary>
	/// Returns the suffixed key without localizing it.
	/// </summary>
	public static string _SocialId(string str)
	{
		return str + "Android";
	}
}
