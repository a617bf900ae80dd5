/*
 * Bridges Unity to two static Java plugin classes for Twitter. The first opens the login dialog,
 * shows toasts, verifies credentials and posts; the second holds a parse status and the parsed
 * HTML from the dialog. Calls that show UI fetch the current activity and pass it as the first
 * argument, while the others call the statics directly. Results come back only when the caller
 * polls GetStatus and GetString, and SetStatus writes the status back.
 */
using UnityEngine;
using System;

public class TwitterFacade : IDisposable
{
    #region Singleton
    private AndroidJavaClass cls_TwitterFacade = new AndroidJavaClass("com.unity3d.Plugin.TwitterFacade");
    #endregion
    
    #region Twitter dialog
    private AndroidJavaClass cls_TwitterDialog = new AndroidJavaClass("com.unity3d.Plugin.TwitterDialog");
    #endregion
    
    public TwitterFacade()
    {
        
    }
    
    public void InvokeLoginDialog(string loginUrl)
    {
        // The UnityPlayer class and activity handles are disposed as soon as the call returns,
        // while the plugin class handles stay open until Dispose.
        using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using(AndroidJavaObject obj_activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_TwitterFacade.CallStatic("InvokeLoginDialog", obj_activity, loginUrl);
            }
        }
    }
    
    public void ShowTwitterToastNotification(string UserName, bool Success)
    {
        using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using(AndroidJavaObject obj_activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_TwitterFacade.CallStatic("OnLoginToast", obj_activity, UserName, Success);
            }
        }
    }
    
    public void ShowToast(string textMessage)
    {
        using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using(AndroidJavaObject obj_activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_TwitterFacade.CallStatic("OnToastMessage", obj_activity, textMessage);
            }
        }
    }
    
    public void VerifyCredentials()
    {
        cls_TwitterFacade.CallStatic("VerifyCredentials");
    }
    
    public int GetStatus()
    {
        return cls_TwitterDialog.CallStatic<int>("GetParseStatus");
    }
    
    public void SetStatus(int status)
    {
        cls_TwitterDialog.CallStatic("SetParseStatus", status);
    }
    
    public string GetString()
    {
        return cls_TwitterDialog.CallStatic<string>("GetParsedHtml");
    }
    
    /// <summary>
    /// Sends the screenshot as a flat int array of pixel colours together with its width and
    /// height.
    /// </summary>
    public void PostScreenshot(string message, int[] colorInt, int width, int height)
    {
        cls_TwitterFacade.CallStatic("OnPostScreenshot", message, colorInt, width, height);
    }
    
    public void PostNewBackground()
    {
        cls_TwitterFacade.CallStatic("PostNewBackground");
    }
    
    /// <summary>
    /// Releases both class handles; every other method calls through one of them, so the facade
    /// cannot be used afterwards.
    /// </summary>
    public void Dispose()
    {
        cls_TwitterFacade.Dispose();
        cls_TwitterDialog.Dispose();
    }
}
