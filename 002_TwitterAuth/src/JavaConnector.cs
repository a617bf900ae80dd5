/*
 * Connects the game to two Java classes through Unity's Android interop and turns HTTP responses
 * coming back from Java into calls to MyWWW. A persistent singleton component creates one nested
 * caller in Awake. Every public static method then forwards to that caller, and returns an empty
 * string or does nothing while no caller exists. Many caller methods skip the Java call inside the
 * editor, and some return placeholders there. A request goes out through CallSendRequest with a
 * numeric id. When OnHttpResponseReceived runs, it pulls headers, body and error from the Java
 * side, splits the header strings into arrays and routes the body by that id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public class JavaConnector : MonoBehaviour
{
    /// <summary>
    /// Holds the two Java class handles and turns each game event into a static Java call. Only
    /// JavaConnector's static methods reach it, through the shared caller field.
    /// </summary>
    class JavaConnectorCaller: IDisposable
    {
        /// <summary>
        /// Both handles are looked up when Awake constructs the caller, and they are used for the
        /// rest of the session.
        /// </summary>
        AndroidJavaClass cls_GeneralFacade = new AndroidJavaClass("com.unity3d.Plugin.GeneralFacade");
        AndroidJavaClass cls_ActivityFacade = new AndroidJavaClass("com.talritec.myrailway.RailsActivity");

        public void JavaSendRequest(int id, string url, byte[] postData, string[] headerKeys, string[] headerValues, string contentType)
        {
            // The id goes across with the request. OnResponseReceived later expects the returned
            // body to begin with a numeric id and an underscore, which is how a response is routed
            // back to this id.
            cls_GeneralFacade.CallStatic("SendRequestJava", id, url, postData, headerKeys, headerValues, contentType);
        }

        public void OnSetLocalizedStrings()
        {
            // In the editor neither the PlayerPrefs entries nor the Java call are made.
            if (!Application.isEditor)
            {
                // These five strings are stored in PlayerPrefs under keys equal to their
                // localization keys, instead of being passed in the Java call.
                PlayerPrefs.SetString("vkLoggedIn", Initializer.Localize("vkLoggedIn"));
                PlayerPrefs.SetString("vkLogFailed", Initializer.Localize("vkLogFailed"));
                PlayerPrefs.SetString("vkMessageSent", Initializer.Localize("vkMessageSent"));
                PlayerPrefs.SetString("vkScreenshotSent", Initializer.Localize("vkScreenshotSent"));
                PlayerPrefs.SetString("vkMessageFailed", Initializer.Localize("vkMessageFailed"));

                // Arguments are positional: thirteen localized strings followed by the locale.
                // Their order must match the Java method's parameter list exactly, or strings end
                // up in the wrong places.
                cls_ActivityFacade.CallStatic(
                                            "OnSetLocalizedStrings",
                                            Initializer.Localize("androidNotificationShort"),
                                            Initializer.Localize("androidNotificationShortTitle"),
                                            Initializer.Localize("androidNotficationLong"),
                                            Initializer.Localize("androidNotficationLongTitle"),
                                            Initializer.Localize("androidtwLoginSuccess"),
                                            Initializer.Localize("androidtwLoginFailed"),
                                            Initializer.Localize("androidfbMessageSuccess"),
                                            Initializer.Localize("androidfbUploadScreenshot"),
                                            Initializer.Localize("androidfbUploadSucces"),
                                            Initializer.Localize("androidfbUploadFailed"),
                                            Initializer.Localize("moreGamesWindowTitle"),
                                            Initializer.Localize("screenShotHasBeenSaved"),
                                            Initializer.Localize("failLoadPage"),
                                            Initializer.locale
                                                );
            }

        }

        public AndroidJavaObject GetResponseObject()
        {
            // Returns the Java object holding the most recent response. OnHttpResponseReceived
            // reads its headers, body and error through static calls on its class.
            return cls_GeneralFacade.CallStatic<AndroidJavaObject>("GetResponseObject");
        }


        #region BUSINESS_LOGIC
        public void OnSceneLoaded()
        {
            // Calls the same Java method as OnKeepPowerDefault, so loading a scene resets the
            // screen power setting.
            cls_ActivityFacade.CallStatic("OnKeepPowerDefault");
        }

        public void OnTutorialTaskCompleted(int taskIndex)
        {
            cls_ActivityFacade.CallStatic("OnTutorialTaskCompleted", taskIndex);
        }

        public void OnSetGameMoney(int silverIncome,int silverOutcome, double goldIncome, double goldOutcome)
        {
            if (!Application.isEditor)
            {               
                // Income and outcome are passed as separate values, with silver as int and gold as
                // double, matching the Java signature.
                cls_ActivityFacade.CallStatic("OnSetMoneyForSession", silverIncome, silverOutcome, goldIncome, goldOutcome);
            }
        }

        public void OnInvokeOfferCongrDialog(string title, string reward)
        {
            cls_ActivityFacade.CallStatic("OnShowOfferCongratulationWindow", title, reward);
        }
       
        public string GetPath()
        {
            // This method has no editor check, unlike its neighbours.
            return cls_ActivityFacade.CallStatic<string>("getExternalStoragePath");
        }

        public string GetUrbanAirshipId()
        {
            if (!Application.isEditor)
            {
                return cls_ActivityFacade.CallStatic<string>("OnGetUrbanAirshipId");
            }

            // The empty string is the editor result for this id.
            return string.Empty;
        }

        public void OnSendUrbanAirshipPush(string alert, string appId, string appKey, string appMaster)
        {
            if (!Application.isEditor)
            {
                cls_ActivityFacade.CallStatic("OnSendUrbanAirshipMessage", alert, appId, appKey, appMaster);
            }
        }

        public void OnOpenContacts()
        {
            if (!Application.isEditor)
            {
                cls_ActivityFacade.CallStatic("OnOpenContacts");
            }
        }

        public void OnSendMessage(string message, string number)
        {
            if (!Application.isEditor)
            {
                cls_ActivityFacade.CallStatic("OnSendMessage", message, number);
            }
        }

        public void OnLevelAwarded(int level, string exp)
        {
            if (!Application.isEditor)
            {
                cls_ActivityFacade.CallStatic("OnLevelAwardedSignal",level,exp);
            }
        }

        public void OnSetPushIcon(string icon)
        {
            if(!Application.isEditor)
            {
                cls_ActivityFacade.CallStatic("OnSetPushIcon", icon);
            }
        }

        public void OnKeepPowerOn()
        {
            // OnKeepPowerOn is undone by OnKeepPowerDefault, and OnSceneLoaded also makes that
            // reset call.
            cls_ActivityFacade.CallStatic("OnKeepPowerOn");
        }

        public void OnKeepPowerDefault()
        {
            cls_ActivityFacade.CallStatic("OnKeepPowerDefault");
        }

        public void OnInvokeBlogDialog(string url)
        {
            if (!Application.isEditor)
            {
                // This call goes to the general plugin class, not the activity class, and is
                // skipped in the editor.
                cls_GeneralFacade.CallStatic("InvokeBlogDialog", url);
            }
        }

        public void OnMoreGames()
        {
            cls_ActivityFacade.CallStatic("OnMoreGames");
        }

        public void OnGameCenter(int loc)
        {
            cls_ActivityFacade.CallStatic("OnGameCenter", loc);
        }

        public void OnSetSupportID_IC(string id)
        {
            cls_ActivityFacade.CallStatic("OnSetSupportID_IC", id);
        }

        public void OnSetLevel_IC(int level)
        {
            cls_ActivityFacade.CallStatic("OnSetLevel_IC", level);
        }        

        public void OnShowElriNix()
        {
            cls_ActivityFacade.CallStatic("OnShowElriNix");
        }

        public void OnElriNixBuy(int amount, string itemId)
        {
            cls_ActivityFacade.CallStatic("OnElriNixBuy", amount, itemId);
        }

        public void OnInitIC()
        {
            cls_ActivityFacade.CallStatic("OnInitIC");
        }

        public void OnUnityExit()
        {
            cls_ActivityFacade.CallStatic("OnUnityExit");
        }
        #endregion
        #region DEVICE_INFO
        public string GetDeviceID()
        {
            if (!Application.isEditor)
            {
                // Each device-info method fetches UnityPlayer.currentActivity and passes it as the
                // context argument. The using blocks release both local Java references once the
                // string has been returned.
                using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject playerActivityContext = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        return cls_GeneralFacade.CallStatic<string>("GetDeviceID", playerActivityContext);
                    }
                }
            }
            else
            {
                // The editor returns "emulator", while the static wrappers return an empty string
                // if no caller exists yet, so callers can see either value off-device.
                return "emulator";
            }
        }

        public string GetIMEI()
        {
            if (!Application.isEditor)
            {
                using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject playerActivityContext = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        return cls_GeneralFacade.CallStatic<string>("GetIMEI", playerActivityContext);
                    }
                }
            }
            else
            {
                return "emulator";
            }
        }

        public string GetIMSI()
        {
            if (!Application.isEditor)
            {
                using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject playerActivityContext = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        return cls_GeneralFacade.CallStatic<string>("GetIMSI", playerActivityContext);
                    }
                }
            }
            else
            {
                return "emulator";
            }
        }

        public string GetModel()
        {
            if (!Application.isEditor)
            {
                using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject playerActivityContext = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        return cls_GeneralFacade.CallStatic<string>("GetModel", playerActivityContext);
                    }
                }
            }
            else
            {
                return "emulator";
            }
        }

        public string GetOS()
        {
            if (!Application.isEditor)
            {
                using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (AndroidJavaObject playerActivityContext = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        return cls_GeneralFacade.CallStatic<string>("GetOS", playerActivityContext);
                    }
                }
            }
            else
            {
                return "emulator";
            }
        }
        #endregion


        public void Dispose()
        {
           
        }
    }

    /// <summary>
    /// Static so that the static API below can reach it. It stays null until the first
    /// JavaConnector runs Awake.
    /// </summary>
    static JavaConnectorCaller caller = null;
    /// <summary>
    /// Marks the first component that claimed the singleton. Later copies see it set and destroy
    /// themselves.
    /// </summary>
    static JavaConnector Instance = null;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Keeps the component alive across scene loads, so that callbacks addressed to it and
            // the caller persist.
            DontDestroyOnLoad(this);
            caller = new JavaConnectorCaller();
        }
        else
        {
            // A duplicate from a reloaded scene removes its whole GameObject, leaving the existing
            // caller untouched.
            Destroy(gameObject);
        }
        // Runs after either branch, so it is also reached for a duplicate that is being destroyed.
        MainSocialController.InitializeTwitter();
    }

    #region STATIC_PARAMETERS
    //Urban Airship
    //Urban Airship ID
    public static string GetUrbanAirshipId()
    {
        // A null caller means no JavaConnector has run Awake yet. Every static wrapper below uses
        // this guard, returning an empty string or skipping the call, so it is safe to call them
        // before Awake only in the sense that nothing happens.
        if (caller != null)
        {
            return caller.GetUrbanAirshipId();
        }
        return string.Empty;
    }
    //Urban Airship Push messages
    public static void OnSendUrbanAirshipPush(string alert, string appId, string appKey, string appMaster)
    {
        if (caller != null)
        {
            // The app id, key and master key are forwarded unchanged. The Java side sends the
            // push, and only outside the editor.
            caller.OnSendUrbanAirshipPush(alert, appId, appKey, appMaster);
        }
    }
    //Open Contacts
    public static void OnOpenContacts()
    {
        if (caller != null)
        {
            caller.OnOpenContacts();
        }
    }
    // Get Device ID
    public static string GetDeviceID()
    {
        if (caller != null)
        {
            return caller.GetDeviceID();
        }
        return string.Empty;
    }
    // Get IMEI
    public static string GetIMEI()
    {
        if (caller != null)
        {
            return caller.GetIMEI();
        }
        return string.Empty;
    }
    // Get IMSI
    public static string GetIMSI()
    {
        if (caller != null)
        {
            return caller.GetIMSI();
        }
        return string.Empty;
    }
    // Get device model
    public static string GetModel()
    {
        if (caller != null)
        {
            return caller.GetModel();
        }
        return string.Empty;
    }
    // Get OS
    public static string GetOS()
    {
        if (caller != null)
        {
            return caller.GetOS();
        }
        return string.Empty;
    }
    // Get external storage path
    public static string GetPath()
    {
        if (caller != null)
        {
            return caller.GetPath();
        }
        return string.Empty;
    }
    //Send SMS
    public static void OnSendMessage(string message, string number)
    {
        if (caller != null)
        {
            caller.OnSendMessage(message, number);
        }
    }
    //Offers signal
    public static void OnInvokeOfferCongrDialog(string title, string reward)
    {
        if (caller != null)
        {
            caller.OnInvokeOfferCongrDialog(title, reward);
        }
    }
    //Set Localized strings
    public static void OnSetLocalizedStrings()
    {
        if (caller != null)
        {
            // Forwards to the caller, which fills PlayerPrefs and sends the localized strings to
            // Java, except inside the editor.
            caller.OnSetLocalizedStrings();
        }
    }
    //Level awarded signal
    public static void OnLevelAwarded(int level,string exp)
    {
        if (caller != null)
        {
            caller.OnLevelAwarded(level,exp);
        }
    }
    //Keep screen power on
    public static void OnKeepPowerOn()
    {
        if (caller != null)
        {
            caller.OnKeepPowerOn();
        }
    }
    //Urban Airship set icon
    public static void OnSetPushIcon(string icon)
    {
        if (caller != null)
        {
            caller.OnSetPushIcon(icon);
        }
    }
    //Restore default screen power
    public static void OnKeepPowerDefault()
    {
        if (caller != null)
        {
            caller.OnKeepPowerDefault();
        }
    }
    //Blog
    public static void InvokeBlogDialog(string url)
    {
        if (caller != null)
        {
            caller.OnInvokeBlogDialog(url);
        }
    }
    //Tutorial complete
    public static void OnTutorialTaskCompleted(int taskIndex)
    {
        if (caller != null)
        {
            caller.OnTutorialTaskCompleted(taskIndex);
        }
    }
    //OnSessionLog
    public static void OnSetMoneyInGame(int silverIncome, int silverOutcome, double goldIncome, double goldOutcome)
    {
        if (caller != null)
        {
            // The static name differs from the caller method, but the four money values pass
            // straight through.
            caller.OnSetGameMoney(silverIncome, silverOutcome, goldIncome, goldOutcome);
        }
    }
    #endregion
    #region ADDITIONAL_STATIC_PARAMETERS
    //OnMoreGames
    public static void OnMoreGamesClicked()
    {
        if (caller != null)
        {
            caller.OnMoreGames();
        }
    }
    //OnGameCenter
    public static void OnGameCenterClicked(int loc)
    {
        if (caller != null)
        {
            // loc is handed to Java as an int unchanged.
            caller.OnGameCenter(loc);
        }
    }

    //Invokecredit
    public static void OnSetSupportID_IC(string id)
    {
        if (caller != null)
        {
            caller.OnSetSupportID_IC(id);
        }
    }

    //Invokecredit
    public static void OnSetLevel_IC(int id)
    {
        if (caller != null)
        {
            caller.OnSetLevel_IC(id);
        }
    }

    //ElriNix $$
    public static void OnShowElriNixClicked()
    {
        if (caller != null)
        {
            caller.OnShowElriNix();
        }
    }
    public static void OnElriNixBuy(int amount, string itemId)
    {
        if (caller != null)
        {
            // Amount and item id pass through in this order, matching the Java method's
            // parameters.
            caller.OnElriNixBuy(amount, itemId);
        }
    }

    //Invokecredit
    public static void OnInitIC()
    {
        if (caller != null)
        {
            caller.OnInitIC();
        }
    }
    #endregion

    public static void OnUnityExit()
    {
        if (caller != null)
        {
            caller.OnUnityExit();
        }
    }

    
    
    public static void CallSendRequest(int id, string url, byte[] postData, string[] headerKeys, string[] headerValues, string contentType)
    {
        if (caller != null)
        {
            // Requests made before Awake are dropped silently, so no response will ever reach
            // MyWWW for that id.
            caller.JavaSendRequest(id, url, postData, headerKeys, headerValues, contentType);
        }
    }

    /// <summary>
    /// Splits on CRLF and collects only text that is followed by a CRLF. For "a\r\nb\r\n", the
    /// first pass takes "a" and leaves "b\r\n", the second takes "b" and leaves "", giving
    /// ["a","b"]. A null or empty input gives an empty array.
    /// </summary>
    public string[] OnKeysReceived(string keys)
    {
        if (string.IsNullOrEmpty(keys))
        {
            return new string[] { };
        }

        List<string> keyList = new List<string>();

        while (keys.IndexOf("\r\n") != -1)
        {
            int index = keys.IndexOf("\r\n");
            string firstKey = keys.Substring(0, index);

            keyList.Add(firstKey);

            if (index < keys.Length - 1)
            {
                // Skips past the two-character separator so that the next search starts at the
                // following entry.
                keys = keys.Substring(index + 2);
            }
            else
            {
                break;
            }
        }

        return keyList.ToArray();
    }
    /// <summary>
    /// Same splitting rule as OnKeysReceived. Keys and values are matched only by position, so the
    /// two Java strings must list their entries in the same order.
    /// </summary>
    public string[] OnValuesReceived(string values)
    {
        if (string.IsNullOrEmpty(values))
        {
            return new string[] { };
        }

        List<string> valueList = new List<string>();

        while (values.IndexOf("\r\n") != -1)
        {
            int index = values.IndexOf("\r\n");
            string firstValue = values.Substring(0, index);

            valueList.Add(firstValue);

            if (index < values.Length - 1)
            {
                values = values.Substring(index + 2);
            }
            else
            {
                break;
            }
        }

        return valueList.ToArray();
    }

    /// <summary>
    /// The input argument is not read. All data comes from the Java response object fetched below.
    /// </summary>
    public void OnHttpResponseReceived(string input)
    {
        if (caller == null)
        {
            return;
        }

        // If the caller has not been created yet, this returns earlier. A null response object
        // means there is nothing to deliver.
        AndroidJavaObject localObj = caller.GetResponseObject();

        if (localObj != null)
        {
            // Headers arrive as two CRLF-separated strings, one for keys and one for values, which
            // are split into parallel arrays.
            string[] headerKeysArray = OnKeysReceived(localObj.CallStatic<string>("GetResponseHeaderKeys"));
            string[] headerValuesArray = OnValuesReceived(localObj.CallStatic<string>("GetResponseHeaderValues"));

            string content = localObj.CallStatic<string>("GetResponseBodyWithId");
            string error = localObj.CallStatic<string>("GetResponseError");

            // Content and error are read from the same response object, then routed by the id
            // embedded in the content.
            OnResponseReceived(content, headerKeysArray, headerValuesArray, error);

        }

    }


    public void OnResponseReceived(string response, string[] keyHeadersArray, string[] valueHeadersArray, string error)
    {
        // Only the first underscore separates the id from the body, so underscores inside the body
        // are kept. For "12_a_b", the key is "12" and the body is "a_b".
        int index = response.IndexOf('_');

        if (index == -1)
        {
            // A response with no underscore cannot be routed and is dropped.
            return;
        }

        string key = response.Substring(0, index);
        
        int id_value = -1;

        // A prefix that is not an integer, such as "x_body", is also dropped without notifying
        // MyWWW.
        if (int.TryParse(key,out id_value))
        {
            string finalResult = response.Substring(index + 1);
            // MyWWW receives the parsed id, both header arrays, the body with the prefix removed
            // and the error string.
            MyWWW.OnResponse(id_value, keyHeadersArray, valueHeadersArray, finalResult, error);
        }
        
    }
}
