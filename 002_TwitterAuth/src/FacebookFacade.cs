/*
 * Wraps a Java class reached through Unity's Android bridge, so that game code can log in to
 * Facebook, post messages, screenshots, actions and notifications, and read the current user and
 * friends. Each method forwards its arguments to a static Java method of the same purpose on one
 * shared class handle. That handle is created with the instance and released in Dispose, so
 * Dispose belongs after the last call.
 */
using UnityEngine;

public class FacebookFacade : System.IDisposable
{
    /// <summary>
    /// Single handle used by every method below. The string passed to CallStatic must name a static
    /// method on this Java class whose parameter count and types match the C# arguments, or the
    /// call fails at run time.
    /// </summary>
    AndroidJavaClass cls_FacebookFacade = new AndroidJavaClass("com.talritec.myrailway.FacebookFacade");
    public FacebookFacade()
    {
        
    }

    #region PUBLIC_FUNCTIONS

    /// <summary>
    /// Login and the first post are requested together. The message fields are handed over in the
    /// same order as the posting methods use.
    /// </summary>
    public void LoginWithMessage(string message, string name, string link, string description, string picture, string caption)
    {
        cls_FacebookFacade.CallStatic("OnLoginButtonClickedWithMessage", message, name, link, description, picture, caption);

    }

    public void Logout()
    {
        cls_FacebookFacade.CallStatic("OnLogoutButtonClicked");
    }
    public void PostCustomMessage(string message, string name, string link, string description, string picture, string caption, int postType)
    {
        // A null or empty description is replaced with the localized game description before
        // crossing to Java. The same fallback is repeated in the friend-posting methods below, but
        // not in the background or screenshot variants.
        if (string.IsNullOrEmpty(description))
        {
            description = Initializer.Localize("fbGameDescriptionAndroid");                
        }

        cls_FacebookFacade.CallStatic("PostCustomMessage", message, name, link, description, picture, caption, postType);
    }
    public void PostCustomMessageToRandomFriend(string message, string name, string link, string description, string picture, string caption)
    {
        if (string.IsNullOrEmpty(description))
        {
            description = Initializer.Localize("fbGameDescriptionAndroid");              
        }

        cls_FacebookFacade.CallStatic("PostCustomMessage", message, name, link, description, picture, caption);
    }

    public void PostCustomMessageToFriend(string friendId, string message, string name, string link, string description, string picture, string caption)
    {
        if (string.IsNullOrEmpty(description))
        {
            description = Initializer.Localize("fbGameDescriptionAndroid");
        }

        cls_FacebookFacade.CallStatic("PostCustomMessageToFriend", friendId, message, name, link, description, picture, caption);
    }

    public void PostCustomMessageInBackgroundToFriend(string friendId, string message, string name, string link, string description, string picture, string caption)
    {
        cls_FacebookFacade.CallStatic("PostCustomMessageInBackgroundToFriend", friendId, message, name, link, description, picture, caption);
    }

    public void PostScreenshot(string message, string name, string link, string description, int[] colorInt, int width, int height)
    {
        // Pixels cross the bridge as a Java int array together with the width and height needed to
        // interpret it.
        cls_FacebookFacade.CallStatic("PostScreenshot", message, name, link, description, colorInt, width, height);
    }

    public void SaveScreenshot(string path, int[] colorInt, int width, int height)
    {
        cls_FacebookFacade.CallStatic("SaveScreenshot", path, colorInt, width, height);
    }

    public void FetchFriendsList()
    {
        cls_FacebookFacade.CallStatic("OnFetchFriendsList");
    }

    public AndroidJavaObject GetCurrentUser()
    {
        // The returned AndroidJavaObject wraps a reference to a Java object. Callers read its data
        // through further bridge calls.
        return cls_FacebookFacade.CallStatic<AndroidJavaObject>("GetCurrentUserObj");
    }

    public AndroidJavaObject GetFriends()
    {
        return cls_FacebookFacade.CallStatic<AndroidJavaObject>("GetFacebookFriends");
    }

    public void PostAction(string text, string paramObj, string paramAction)
    {
        cls_FacebookFacade.CallStatic("PostAction", text, paramObj, paramAction);
    }

    public void PostNotification(string text, string paramObj, string paramAction)
    {
        cls_FacebookFacade.CallStatic("PostNotification", text, paramObj, paramAction);
    }

    public void GetAllFacebookNotifications()
    {
        cls_FacebookFacade.CallStatic("GetAllFacebookNotifications", "sdf");
    }

    public void DeleteFacebookNotification(string notifId)
    {
        cls_FacebookFacade.CallStatic("DeleteFacebookNotification", notifId);
    }

    public bool IsSessionValid()
    {
        // The session state is held on the Java side. This only converts the Java boolean the
        // static method returns.
        return cls_FacebookFacade.CallStatic<bool>("isSessionValid");
    }
    #endregion
    public void Dispose()
    {
        // Releases the Java class reference held since construction.
        cls_FacebookFacade.Dispose();
    }
}
