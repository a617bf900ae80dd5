/*
 * Lets Unity code send the player to the app market through a static Java plugin method, which
 * receives the current Android activity taken from UnityPlayer. Dispose releases the plugin class
 * handle.
 */
using UnityEngine;
using System;

public class GeneralFacade : IDisposable
{
    #region Singleton
    private AndroidJavaClass cls_GeneralFacade = new AndroidJavaClass("com.unity3d.Plugin.GeneralFacade");
    #endregion
    
    public GeneralFacade()
    {
        
    }
    
    public void RedirectToAndroidMarket()
    {
        // Returns early in the editor, where there is no Android activity to pass.
        if (Application.isEditor) return;
        using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using(AndroidJavaObject obj_activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                cls_GeneralFacade.CallStatic("RedirectToMarket", obj_activity);
            }
        }
    }
    
    public void Dispose()
    {
        cls_GeneralFacade.Dispose();
    }
}
