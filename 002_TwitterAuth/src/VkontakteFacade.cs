/*
 * Forwards VKontakte actions to one static Java class: logging in with a message to post, posting
 * a message tagged with a post type, checking the session, requesting a photo upload URL and
 * posting a screenshot. Only IsSessionValid returns a result, and Dispose releases the class
 * handle.
 */
using UnityEngine;
using System;

public class VkontakteFacade : IDisposable
{
    #region Singleton
    private AndroidJavaClass cls_VkontakteFacade = new AndroidJavaClass("com.talritec.myrailway.VkontakteFacade");
    #endregion
    
    public VkontakteFacade()
    {
        
    }
    
    public void LoginWithMessage(string _message, string _name, string _link, string _description, string _picture, string _caption)
    {
        // The Java method receives message, caption, link, description, picture, name in that
        // order, not in this method's parameter order.
        cls_VkontakteFacade.CallStatic("LoginVkontakteWithMessage", _message, _caption, _link, _description, _picture, _name);
    }
    
    public void PostCustomMessage(string _message, string _name, string _link, string _description, string _picture, string _caption, int _postType)
    {
        cls_VkontakteFacade.CallStatic("PostCustomMessage", _message, _caption, _link, _description, _picture, _name, _postType);
    }
    
    public bool IsSessionValid()
    {
        return cls_VkontakteFacade.CallStatic<bool>("IsSessionValid");
    }
    
    public void GetPhotoUploadUrl()
    {
        cls_VkontakteFacade.CallStatic("GetPhotoUploadUrl");
    }
    
    /// <summary>
    /// No picture or caption is passed here; the image goes as pixel colours with width and height.
    /// </summary>
    public void PostScreenshot(string message, string name, string link, string description, int[] colorInt, int width, int height)
    {
        cls_VkontakteFacade.CallStatic("PostScreenshot", message, name, link, description, colorInt, width, height);
    }

    public void Dispose()
    {
        cls_VkontakteFacade.Dispose();
    }
}
