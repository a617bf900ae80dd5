/*
 * Exchanges string commands and results for social networks, Game Center, screenshots and
 * purchases. Each outgoing request goes through PerformCommand, which builds a "|"-separated
 * command and writes it to the PlayerPrefs key "someCommand" outside the editor, or only logs it
 * inside the editor. Results come back as string messages to the instance handlers, which update
 * the static login flags, grant one-time rewards through Core, and send notifications and signals
 * by SendMessage to the "TaskBtnHandler" and "TaskController" objects. The login flags are
 * mirrored in PlayerPrefs, so Start can restore the last known state.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

 public class iOSConnector : MonoBehaviour
{
	/// <summary>
	/// Login flags for the three networks. The handlers and Logout methods persist Facebook and
	/// Twitter as 0 or 1 under keys of the same names, Logout also persists Vkontakte, and Start
	/// reads all three back. In the editor, the post methods force the Facebook and Vkontakte flags
	/// to true without persisting them.
	/// </summary>
	private static bool loggedOnFacebook           = false;
	private static bool loggedOnTwitter            = false;
	private static bool loggedOnVkontakte          = false;
	private static string link                      = string.Empty;
	
	/// <summary>
	/// Event ids passed to Core.addGold and Core.addMoney to tag where a reward came from; the
	/// screenshot id is shared by the Twitter and Facebook screenshot bonuses.
	/// </summary>
	private const int FacebookRewardEvent           = 2700;
	private const int TwitterRewardEvent            = 2701;
	private const int ScreenshotBonusEvent          = 2702;
	private const int VkontakteRewardEvent          = 2704;
	
	private static Queue queue  = new Queue();  
    private static double timePosting  = 0;
    private static bool isPosted = true;
    
    public struct Record
    {
        private string cmd;
        private object[] args;
        public Record(string pCmd, params object[] pArgs)
        {
            cmd = pCmd;
            args = pArgs;
        }
        public string Cmd
        {
            get { return cmd; }
            set { cmd = value; }
        }
        public object[] Args
        {
            get { return args; }
            set { args = value; }
        }
    }
    
    public static bool IsLoggedOnFacebook()
    {
        return loggedOnFacebook;
    }
    
    public static bool IsLoggedOnTwitter()
    {
        return loggedOnTwitter;
    }
    
    public static bool IsLoggedOnVkontakte()
    {
        return loggedOnVkontakte;
    }
    
	private void Start() 
	{
        // The three check commands are only issued here. The flags are then seeded from the
        // persisted values, so the IsLoggedOn methods report the last stored state until a login
        // handler or Logout changes it.
        ESDebug.Log("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!! iOSConnector::Start");
        CheckLoginFacebook();
        CheckLoginTwitter();
        CheckLoginVkontakte();
        loggedOnFacebook = PlayerPrefs.GetInt("loggedOnFacebook", 0) != 0;
        loggedOnTwitter = PlayerPrefs.GetInt("loggedOnTwitter", 0) != 0;
        loggedOnVkontakte = PlayerPrefs.GetInt("loggedOnVkontakte", 0) != 0;
	}
	
	private void Update()
	{
	}
	
    public static void OpenBlog(string link)
    {
        ESDebug.Log("OpenBlog cs link = " + link);
		PerformCommand("OpenBlog|{0}", link);
	}
	
	public static void OpenMoreGames()
    {
		PerformCommand("OpenMoreGames");
	}
	
    public static void OpenGameCenter()
	{
		PerformCommand("OpenGameCenter");
	}
	
    public static void SetProgressAchievement(string achID, int progress)
	{
		// Non-string arguments are formatted with ToString, e.g. ("a1", 50) becomes
		// "SetProgressAchievement|a1|50".
		PerformCommand("SetProgressAchievement|{0}|{1}", achID, progress);
	}
	
    public static void UpdateProfileBackgroundImage()
	{
		PerformCommand("UpdateTWProfileBackgroundImage");
	}
	
    public static void PostScreenShotTwitter(string description)
    {
        ESDebug.Log("PostScreenShotTwitter cs = " + description);
        PerformCommand("PostScreenShotTwitter|{0}", description);
    }
    /// <summary>
    /// 140 сивомлов
    /// </summary>
    public void PostTweet(string _text)
    {
		// Cuts the text to its first 140 characters, e.g. a 150-character text loses its last 10.
		// Any "|" removed later by PerformCommand can make the sent text shorter than 140.
		if(_text.Length > 140)
		{
			_text = _text.Substring(0, 140);
		}
        PerformCommand("PostTwitter|{0}", _text);
        ESDebug.Log("PostTweet: " + _text);
    }
    
    public void FollowFriends()
    {
        // Issues one follow command for the "ru" locale and two follow commands for every other
        // locale.
        if (Initializer.locale == "ru")
        {
            PerformCommand("addTwitterFollower|{0}", "SampleDevLocal");
        }
        else
        {
            PerformCommand("addTwitterFollower|{0}", "SampleDev");
            PerformCommand("addTwitterFollower|{0}", "SampleDevApps");
        }
    }
    
    public static void OfferAllowEvents(bool allowEvents)
    {
        // A bool is formatted as "True" or "False", e.g. "offerAllowEvents|True".
        PerformCommand("offerAllowEvents|{0}", allowEvents);
    }
    
    private void OnPostTweet(bool success)
    {
        ESDebug.Log("OnPostTweet - " + (success ? "succedded." : "failed."));
    }

	private void IconBadgeNotificatin(string number)
	{
        // Does nothing while Core.userInfoReset is set; otherwise passes the badge number string
        // on to the TaskBtnHandler object unchanged.
        if (!Core.userInfoReset)
        {
            GameObject TaskBtnHandler = GameObject.Find("TaskBtnHandler");
            TaskBtnHandler.SendMessage("IconBadgeNotificatin", number, SendMessageOptions.DontRequireReceiver);
        }
	}
	
    private void OnLoggedInTwitter(string message)
    {
        // Only the exact string "true" counts as a login. string.Compare ranks null below any
        // string, so null, "false" or any other text takes the logout branch, which sends
        // LogoutTwitter and persists 0.
        if (string.Compare(message, "true") == 0)
        {       
            ESDebug.Log("====================== OnLoggedInTwitter     message = " + message);
            loggedOnTwitter = true;
            PlayerPrefs.SetInt("loggedOnTwitter", loggedOnTwitter ? 1 : 0);
            // Passes the stored "twitterID" to the server layer, or an empty string when none is
            // stored.
            DataServerCS.setCurrentUserTwitterId(PlayerPrefs.GetString("twitterID", string.Empty));
            
            
            // The cached follower JSON is used once: the key is deleted after reading even when
            // decoding does not yield an ArrayList, so friends are set only from a successful
            // decode.
            if (PlayerPrefs.HasKey("twFollowers"))
            {
                string jsonTwFollowers = PlayerPrefs.GetString("twFollowers");
                ArrayList arrayList = JSON.JsonDecode(jsonTwFollowers) as ArrayList;
                if (arrayList != null)
                {
                    Core.setPossibleTwitterFriends(arrayList); 
                }
                else
                {
                    ESDebug.Log("jsonTwFollowers arrayList == null");
                }
                PlayerPrefs.DeleteKey("twFollowers");
            }
            
            // Runs after the flag is set, because TryGiveTwitterReward requires loggedOnTwitter to
            // be true.
            TryGiveTwitterReward();
        }
        else
        {
            LogoutTwitter();
        }
    }
    
    private void OnLoggedInVkontakte(string message)
    {
        // Same success rule as Twitter: only the exact string "true" logs in, and everything else
        // calls LogoutVkontakte.
        if (string.Compare(message, "true") == 0)
        {       
            ESDebug.Log("====================== OnLoggedInVkontakte     message = " + message);
            loggedOnVkontakte = true;
            // "addedGoldForVK" is set to 1 before the useConnectReward check, so the logged-in
            // signal and any reward happen at most once. If connect rewards are off at that
            // moment, this login never pays out later.
            if (PlayerPrefs.GetInt("addedGoldForVK", 0) == 0)
            {
                PlayerPrefs.SetInt("addedGoldForVK", 1);
                GameObject TaskController = GameObject.Find("TaskController");
                TaskController.SendMessage("OnVkontakteLoggedInSignal", SendMessageOptions.DontRequireReceiver);
                
                if (DataServerCS.useConnectReward)
                {
                    int reward = DataServerCS.GetVkontakteReward();
                    Core.addGold(reward, VkontakteRewardEvent);
                    // The forced task check with type 34 is sent only when the server layer
                    // reports no recent authorization; the authorization start time is stored in
                    // both branches.
                    if (!DataServerCS.AuthorizedRecently())
                    {
                        DataServerCS.SetAuthorizationStartTime();
                        TaskController.SendMessage("OnForceCheckTasksByTypeSignal", 34);
                    }
                    DataServerCS.SetAuthorizationStartTime();
                    ESDebug.Log("Give gold for VK logging : " + reward.ToString());
                }
            }
        }
        else
        {
            LogoutVkontakte();
        }
    }
    
    public void OnUpdateProfileBackgroundImageInTwitter(string success)
    {
        ESDebug.Log("OnUpdateProfileBackgroundImageInTwitter = " + success);
    }
    
    public static void TryGiveTwitterReward()
    {
        // Needs the scene to be initialized, Twitter to be logged in and "addedGoldForTW" to be
        // still 0. If a login arrives before scene init, nothing is marked, so a later call to
        // this public method can still grant the reward.
        if (Initializer.isSceneInited && loggedOnTwitter && PlayerPrefs.GetInt("addedGoldForTW", 0) == 0)
        {
            // The flag is set before the useConnectReward check, so a login handled while rewards
            // are off is never rewarded later.
            PlayerPrefs.SetInt("addedGoldForTW", 1);
            
            if (DataServerCS.useConnectReward)
            {
                int reward = DataServerCS.GetTwitterReward();
                Core.addGold(reward, TwitterRewardEvent);
                GameObject TaskController = GameObject.Find("TaskController");
                TaskController.SendMessage("OnTwitterLoggedIn", SendMessageOptions.DontRequireReceiver);
                // A start time of 0 means no network has stored an authorization start time yet.
                // Only in that case is the time stored and the forced task check of type 34 sent,
                // so Facebook and Twitter logins share this first-time path.
                if (DataServerCS.GetAuthorizationStartTime() == 0)
                {
                    DataServerCS.SetAuthorizationStartTime();
                    TaskController.SendMessage("OnForceCheckTasksByTypeSignal", 34);
                }
                // The background offer dialog is shown only when a reward was actually given.
                DialogController.ShowOfferDialog(OfferDialogType.OfferTwitterBackground);
                ESDebug.Log("Give gold for TW logging : " + reward.ToString());
            }
        }
    }
    
    public void OnPostedScreenshotInTwitter(string message)
    {
        Hashtable args = new Hashtable();
        ESDebug.Log("OnPostedScreenshotInTwitter message = " + message);
        
        if (string.Compare(message, "true") == 0)
        {
            GameObject TaskController = GameObject.Find("TaskController");
            TaskController.SendMessage("OnScreenshotMade", SendMessageOptions.DontRequireReceiver);
            
            // Daily-style cooldown measured in getTime()/60000 units, with the stored value
            // defaulting to 0. E.g. a stored 1000 and a current value of 2441 gives 2440 < 2441,
            // so the bonus is paid and 2441 is stored; at 2440 it is not paid.
            if(PlayerPrefs.GetInt("dailyBonusForScreenshotTWLastTime") + 1440 < Core.getTime()/60000)
			{
				PlayerPrefs.SetInt("dailyBonusForScreenshotTWLastTime", (int)(Core.getTime()/60000));
				Core.addMoney(MainSocialController.GetBonusForScreenshotPosting(), ScreenshotBonusEvent);	
			}
            
            // A notification is sent whether the post succeeded or failed; only the localized text
            // and the isSuccessfully flag differ.
            args["text"] = Initializer.Localize("iOStwUploadSuccess");
            args["isSuccessfully"] = true;
        }
        else
        {
            args["text"] = Initializer.Localize("iOStwUploadFailed");
            args["isSuccessfully"] = false;
        }
        GameObject TaskBtnHandler = GameObject.Find("TaskBtnHandler");
        TaskBtnHandler.SendMessage("showNotification", args, SendMessageOptions.DontRequireReceiver);
    }

    public void OnPostedInTwitter(string message)
    {
        Hashtable args = new Hashtable();
        ESDebug.Log("OnPostedInTwitter message = " + message);
        
        if (string.Compare(message, "true") == 0)
        {
            args["text"] = Initializer.Localize("iOStwMsgSuccess");
            args["isSuccessfully"] = true;

            // "autoTWFollowed" is set only by OnFollowedTwitterUser on a "true" result, so each
            // successful post issues the follow commands again until a follow is confirmed.
            if (PlayerPrefs.GetInt("autoTWFollowed", 0) == 0)
            {
                FollowFriends();
            }
        }
        else
        {
            args["text"] = Initializer.Localize("iOStwMsgFailed");
            args["isSuccessfully"] = false;
        }
        
        GameObject TaskBtnHandler = GameObject.Find("TaskBtnHandler");
        TaskBtnHandler.SendMessage("showNotification", args, SendMessageOptions.DontRequireReceiver);
    }
    
    public void OnFollowedTwitterUser(string message)
    {
        // Only an exact "true" marks the follow as done; any other result leaves the flag at 0, so
        // following is tried again after the next post.
        if (string.Compare(message, "true") == 0)
        {
            PlayerPrefs.SetInt("autoTWFollowed", 1);
        }
    }
    
    public void OnDoublePostedInTwitter(string message)
    {
        Hashtable args = new Hashtable();
        ESDebug.Log("OnDoublePostedInTwitter message = " + message);
        
        // Always reports a failure notification, but the follow step below still runs the same way
        // as after a successful post.
        args["text"] = Initializer.Localize("iOStwMsgDoubleFailed");
        args["isSuccessfully"] = false;
        
        if (PlayerPrefs.GetInt("autoTWFollowed", 0) == 0)
        {
            FollowFriends();
        }
        
        GameObject TaskBtnHandler = GameObject.Find("TaskBtnHandler");
        TaskBtnHandler.SendMessage("showNotification", args, SendMessageOptions.DontRequireReceiver);
    }
    
    private void OnScreenshotPosted(string input)
    {
        Hashtable args = new Hashtable();
        // Handles the Facebook screenshot result: it sends the same task signal as the Twitter
        // path, also informs MainSocialController, and uses its own cooldown key, so the Facebook
        // and Twitter screenshot bonuses are timed separately.
        ESDebug.Log("OnPostedScreenshotInFacebook message = " + input);
        
        if (string.Compare(input, "true") == 0)
        {
            GameObject TaskController = GameObject.Find("TaskController");
            TaskController.SendMessage("OnScreenshotMade", SendMessageOptions.DontRequireReceiver);
            MainSocialController.OnPostScreenshotMade();
            if (PlayerPrefs.GetInt("dailyBonusForScreenshotFBLastTime") + 1440 < Core.getTime()/60000)
			{
				PlayerPrefs.SetInt("dailyBonusForScreenshotFBLastTime", (int)(Core.getTime()/60000));
				Core.addMoney(MainSocialController.GetBonusForScreenshotPosting(), ScreenshotBonusEvent);	
			}
        
          	args["text"] = Initializer.Localize("iOSfbUploadSucces");
            args["isSuccessfully"] = true;
        }
        else
        {
          	args["text"] = Initializer.Localize("iOSfbUploadFailed");
            args["isSuccessfully"] = false;
        }
        GameObject TaskBtnHandler = GameObject.Find("TaskBtnHandler");
        TaskBtnHandler.SendMessage("showNotification", args, SendMessageOptions.DontRequireReceiver);
    }
    
    private void FacebookPosted(string message)
    {
        // Only turns the Facebook post result into a notification; no reward or follow logic is
        // attached.
        Hashtable args = new Hashtable();
        ESDebug.Log("On Posted In Facebook message = " + message);
        
        if (string.Compare(message, "true") == 0)
        {
            args["text"] = Initializer.Localize("iOSfbMsgSuccess");
            args["isSuccessfully"] = true;
        }
        else
        {
            args["text"] = Initializer.Localize("iOSfbMsgFailed");
            args["isSuccessfully"] = false;
        }
        GameObject TaskBtnHandler = GameObject.Find("TaskBtnHandler");
        TaskBtnHandler.SendMessage("showNotification", args, SendMessageOptions.DontRequireReceiver);
    }

    public static void CheckLoginFacebook()
	{
		PerformCommand("CheckLoginFacebook");
	}
    
    public static void CheckLoginVkontakte()
    {
        PerformCommand("CheckLoginVkontakte");
    }
	
    public static void CheckLoginTwitter()
	{
		PerformCommand("CheckLoginTwitter");
	}
	
    public static void LogoutFacebook()
	{
		// Each Logout method sends its command first, then clears the flag and persists 0, so the
		// next Start also reports the network as logged out.
		PerformCommand("LogoutFacebook");
        loggedOnFacebook = false;
        PlayerPrefs.SetInt("loggedOnFacebook", loggedOnFacebook ? 1 : 0);
	}
	
    public static void LogoutTwitter()
	{
		PerformCommand("LogoutTwitter");
		loggedOnTwitter = false;
        PlayerPrefs.SetInt("loggedOnTwitter", loggedOnTwitter ? 1 : 0);
	}
	
    public static void LogoutVkontakte()
    {
		PerformCommand("LogoutVkontakte");
		loggedOnVkontakte = false;
        PlayerPrefs.SetInt("loggedOnVkontakte", loggedOnVkontakte ? 1 : 0);
	}
	
    public static void PostMessageVkontakte(string message, string name, string link, string description, string picture, string caption)
    {
        // In the editor the Vkontakte flag is forced to true, so flows that check it behave as
        // logged in.
        if (Application.isEditor)
        {
            loggedOnVkontakte = true;
        }
        // A null or empty description is replaced by the localized "fbGameDescription" text.
        if (string.IsNullOrEmpty(description))
        {
            description = DialogBase._Social("fbGameDescription");
        }
        // The fields are sent in a fixed order that differs from the parameter order: message,
        // caption, link, description, picture, name.
        PerformCommand("PostMessageVkontakte|{0}|{1}|{2}|{3}|{4}|{5}", message,
            caption ,
            link,
            description,
            picture,
            name);
    }
    
    public static void PostScreenShotVkontakte(string description, string link)
    {
        if (Application.isEditor)
        {
            loggedOnVkontakte = true;
        }
        PerformCommand("PostScreenShotVkontakte|{0}|{1}",
            description,
            link);
    }
	
    public static void PostActionFacebook(string text, string paramObj, string paramAction)
	{
        if (Application.isEditor)
        {
            loggedOnFacebook = true;
        }
		
		// The action name gets one of two namespace prefixes, chosen by whether the platform code
		// is "p".
		if(DataServerCS.GetPlatformCode() == "p")
			paramAction = "railwaygameiosphone:" + paramAction;
		else
			paramAction = "railwaygameios:" + paramAction;
		
		PerformCommand("PostActionFacebook|{0}|{1}|{2}", text, paramObj, paramAction);
	}
	
    public static void PostNotificationFacebook(string text, string paramObj, string paramAction)
	{
		if (Application.isEditor)
        {
            loggedOnFacebook = true;
        }
        PerformCommand("PostNotificationFacebook|{0}|{1}|{2}", text, paramObj, paramAction);
	}
	
	public static void GetAllNotificationsFacebook()
	{
		PerformCommand("GetAllNotificationsFacebook");
	}
	
	public static void DeleteNotificationFacebook(string notifID)
	{
		PerformCommand("DeleteNotificationFacebook|{0}", notifID);
	}
	
    public static void PostMessageFacebook(string message, string name, string link, string description, string picture, string caption)
	{
        if (Application.isEditor)
        {
            loggedOnFacebook = true;
        }
        if (string.IsNullOrEmpty(description))
        {
            description = DialogBase._Social("fbGameDescription");
        }
        PerformCommand("PostMessageFacebook|{0}|{1}|{2}|{3}|{4}|{5}", message,
			caption ,
			link,
			description,
			picture,
			name);
	}
	
    public static void PostMessageToFriendFacebook(string friendId, string message, string name, string link, string description, string picture, string caption)
	{
		if (Application.isEditor)
        {
            loggedOnFacebook = true;
        }
        if (string.IsNullOrEmpty(description))
        {
            description = DialogBase._Social("fbGameDescription");
        }
			// friendId is sent as the last field, {6}, after the same six fields as
			// PostMessageFacebook.
			PerformCommand("PostMessageToFriendFacebook|{0}|{1}|{2}|{3}|{4}|{5}|{6}", message,
				caption ,
				link,
				description,
				picture,
				name,
				friendId);
	}
	
	public static void PostMessageToRandomFriendFacebook(string message, string name, string link, string description, string picture, string caption)
	{
        if (Application.isEditor)
        {
            loggedOnFacebook = true;
        }
		if (string.IsNullOrEmpty(description))
        {
            description = DialogBase._Social("fbGameDescription");
        }
        PerformCommand("PostMessageToRandomFriendFacebook|{0}|{1}|{2}|{3}|{4}|{5}", message,
			caption ,
			link,
			description,
			picture,
			name);
	}
	
    public static void PostScreenShotFacebook(string description, string link)
    {
        if (Application.isEditor)
        {
            loggedOnFacebook = true;
        }
        PerformCommand("PostScreenShotFacebook|{0}|{1}",
			description,
			link);
    }
	
	public static void ViewScreenShot()
	{
		if (link != string.Empty) 
		{
			Application.OpenURL(link);
		}
		link = string.Empty;
	}
    
	private void OnLoggedInFacebook(string message)
	{
        // Unlike Twitter and Vkontakte, any message except the exact "false" counts as a login.
        // The message is either "true" or friend data that is passed on for import.
        if (string.Compare(message, "false") != 0)
        {
            loggedOnFacebook = true; 
            PlayerPrefs.SetInt("loggedOnFacebook", loggedOnFacebook ? 1 : 0);
            ESDebug.Log("LoginInFacebook - " + message);
            
            // The cached follower JSON is read but not removed here. The cast to ArrayList assumes
            // that the decoded JSON is an array.
            if (PlayerPrefs.HasKey("fbFollowers"))
            {
                string jsonFbFollowers = PlayerPrefs.GetString("fbFollowers");
                ArrayList arrayList = (ArrayList) JSON.JsonDecode(jsonFbFollowers);
                Core.setPossibleFacebookFriends(arrayList);
            }

            TryGiveFacebookReward();
            
            // A message other than "true" is handed to DataServerCS.importFriends as a coroutine
            // on this component, so the component must be active.
            if (string.Compare(message, "true") != 0)
            {
                StartCoroutine(DataServerCS.importFriends(message));
            }
        }
        else
        {
            // The social controller is told about the logout before LogoutFacebook sends the
            // command and persists 0.
            MainSocialController.instance.OnFacebookLoggedOut(string.Empty);
            LogoutFacebook();
            ESDebug.Log("LoginInFacebook - " + message);
        }
	}
    
    public static void TryGiveFacebookReward()
    {
        // Same gating as TryGiveTwitterReward, using the key "addedGoldForFB", but with no offer
        // dialog after the reward.
        if (Initializer.isSceneInited && loggedOnFacebook && PlayerPrefs.GetInt("addedGoldForFB", 0) == 0)
        {
            PlayerPrefs.SetInt("addedGoldForFB", 1);
            if (DataServerCS.useConnectReward)
            {
                int reward = DataServerCS.GetFacebookReward();
                Core.addGold(reward, FacebookRewardEvent);
                GameObject TaskController = GameObject.Find("TaskController");
                TaskController.SendMessage("OnFacebookLoggedInSignal", SendMessageOptions.DontRequireReceiver);
                if (DataServerCS.GetAuthorizationStartTime() == 0)
                {
                    DataServerCS.SetAuthorizationStartTime();
                    TaskController.SendMessage("OnForceCheckTasksByTypeSignal", 34);
                }
                ESDebug.Log("Give gold for FB logging : " + reward.ToString());
            }
        }
    }
	
	private void FetchFacebookFriends(string friendIds) 
	{
		// The coroutine runs on this MonoBehaviour, so the import stops if the component's object
		// is disabled or destroyed.
		StartCoroutine(DataServerCS.importFriends(friendIds));
	}
	
	/// <summary>
	/// These private handlers take a single string and only log it; the public static methods with
	/// the same names and more parameters are the ones that send commands.
	/// </summary>
	private void PostScreenShotFacebook(string message)
	{
		ESDebug.Log("PostScreenShotFacebook - " + message);
	}
	
	private void PostMessageFacebook(string message)
	{
		ESDebug.Log("PostMessageFacebook - " + message);
	}
	
	private void FacebookError(string message)
	{
		ESDebug.Log("FacebookError - " + message);
	}
	
	public static void OnLevelAwarded(int level, string exp)
	{
		// Sends the level as text together with the exp string, e.g. (5, "120") gives
		// "OnLevelAwarded|5|120".
		PerformCommand("OnLevelAwarded|{0}|{1}", level, exp);
	}
	
	public static void GoToAppStore()
	{
        int maxScreen = Math.Max(Screen.width, Screen.height);
        
        // The store page is chosen by the platform code: one page for "p" and another for every
        // other code.
        if(DataServerCS.GetPlatformCode() == "p")
            Application.OpenURL("http://itunes.apple.com/app/id486431866?mt=8");
        else
            Application.OpenURL("http://itunes.apple.com/app/id512965475?mt=8");
	}

    public static void GetScreenShot()
    {
        PerformCommand("GetScreenShot");
    }
    
    public static void SaveScreenShot()
    {
        PerformCommand("SaveScreenShot");
    }
    
    private void SaveScreenShot(string message)
    {
        ESDebug.Log("SaveScreenShot - " + message);
    }
    
    private void PauseAudio(string message) 
    {
        // Convert.ToBoolean accepts "true" or "false" in any letter case, returns false for null
        // and throws FormatException for any other text.
        AudioListener.pause = Convert.ToBoolean(message);
    }
    
    private void AudioPlayingOther(string message)
    {
        // Only the exact string "true" switches music and sound off; no value switches them back
        // on here.
        if (message == "true")
        {
            CameraController.Instance.ActivateMusic(false);
            CameraController.Instance.ActivateSound(false);
        }
    }
    
    public static bool PaymentWithProductIdentifier(string productIdentifier)
    {
        PerformCommand("PaymentWithProductIdentifier|{0}", productIdentifier);
        // Returns the value that "OFResult" holds when this line runs, which is true only when it
        // equals 1.
        return BoolResult;
    }
    
	private static void DelQueuePostFacebook()
	{
        if (queue.Count != 0)    
        {   
            queue.Dequeue();
        }
        isPosted = true;
	}
    
	private static void AddQueuePostFacebook(string cmd, params object[] args)
	{
        Record record = new Record(cmd, args);
        if (queue.Count < 10)
        {   
            queue.Enqueue(record);
        }
	}
    
	private static IEnumerator QueuePostFacebook()
	{
        if (Core.getTime() - timePosting > 180000/(queue.Count + 1) && isPosted == false && timePosting != 0)
        {
            DelQueuePostFacebook();
        }
        
        while(queue.Count > 0 && isPosted == true)
        {
            Record record = (Record) queue.Peek();
            PerformCommand(record.Cmd, record.Args);
            isPosted = false;
            timePosting = Core.getTime();
            yield return 0;
        }   
        
        yield return 0;
	}

	private static void PerformCommand(string cmd, params object[] args)
	{
		// Normalizes each argument before formatting: null becomes an empty string, other
		// non-strings are formatted with ToString, and "|" is removed because it separates the
		// command's fields.
		for (int i = 0; i < args.Length; ++i) 
		{
			string param = args[i] as string;
			if (param == null)
			{
				if (args[i] != null)
				{
					param = args[i].ToString();
				}
				else
				{
					param = string.Empty;
				}
			}
			if (param.Contains("|"))
			{
				param = param.Replace("|", string.Empty);
				// Only arguments that contained "|" are written back to the array, which is the
				// caller's params array, e.g. "a|b" becomes "ab". Other values stay as they were
				// and string.Format formats them itself.
				args[i] = param;
			} 
		}
		if (!Application.isEditor) 
		{
			// Outside the editor the whole formatted command is stored under "someCommand",
			// replacing any previous value, e.g. ("OpenBlog|{0}", "x|y") stores "OpenBlog|xy".
			PlayerPrefs.SetString("someCommand", string.Format(cmd, args));
		}
		else
		{
			// In the editor only the unformatted command template is logged, so argument values do
			// not appear in the log.
			ESDebug.Log("iOSConnector: " + cmd);
		}
	}
    
    private static bool BoolResult
    {
        get
        {
            // A missing "OFResult" key reads as 0, so the result is false unless 1 was stored.
            return (PlayerPrefs.GetInt("OFResult") == 1) ? true : false; 
        }
    }
}
