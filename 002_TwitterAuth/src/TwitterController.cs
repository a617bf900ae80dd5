/*
 * Runs a PIN-based OAuth flow and posts tweets through the TwitterAuth API coroutines.
 * AuthorizeTwitter gets a request token and opens the authorization page. The code then arrives
 * through OnReceiveParseString, CheckPIN trades it for an access token, and OnAccessTokenCallback
 * stores the credentials and posts any queued tweet. The token responses are static, shared by
 * every instance and by IsConnected. Start reloads saved credentials, so PostTweet does nothing
 * before Start has run.
 */
using System;
using TwitterAuth;
using UnityEngine;

public class TwitterController : MonoBehaviour
{
   
    public string queueMessage = string.Empty;

    #region Connection

    public const string CONSUMERKEY = "YOUR_TWITTER_CONSUMER_KEY";
    public const string CONSUMERSECRET = "YOUR_TWITTER_CONSUMER_SECRET";

    public void AuthorizeTwitter()
    {
        StartCoroutine(API.GetRequestToken(CONSUMERKEY, CONSUMERSECRET, OnRequestTokenCallback)); 
    }

    public void CheckPIN(string PIN)
    {
        // Needs m_RequestTokenResponse from a successful OnRequestTokenCallback earlier in this
        // run.
        StartCoroutine(API.GetAccessToken(CONSUMERKEY, CONSUMERSECRET,
                                          m_RequestTokenResponse.Token, PIN,
                                          OnAccessTokenCallback));
    }

    public void PostTweet(string TweetMessage)
    {
        if (m_AccessTokenResponse != null)
        {
            if (string.IsNullOrEmpty(m_AccessTokenResponse.ScreenName))
            {
                // Without a screen name the user counts as logged out, so the message is held for
                // OnAccessTokenCallback; a second message replaces the first.
                queueMessage = TweetMessage;
                AuthorizeTwitter();
            }
            else
            {
                StartCoroutine(API.PostTweet(TweetMessage, CONSUMERKEY, CONSUMERSECRET,m_AccessTokenResponse, OnPostTweet));
            }
        }
    }


    #region Utility

    public static bool IsConnected()
    {
        if (m_AccessTokenResponse == null)
        {
            
            return false;
        }
        
        // Connected means a stored screen name, which Logout clears; the token fields are not
        // checked.
        if (string.IsNullOrEmpty(m_AccessTokenResponse.ScreenName))
        {
            return false;
        }

        return true;
    }

    public void Logout()
    {
        PlayerPrefs.DeleteKey(PLAYER_PREFS_TWITTER_USER_ID);
        PlayerPrefs.DeleteKey(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME);
        PlayerPrefs.DeleteKey(PLAYER_PREFS_TWITTER_USER_TOKEN);
        PlayerPrefs.DeleteKey(PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET);
        // The in-memory token stays set, but the empty screen name makes IsConnected false and
        // makes PostTweet re-authorize.
        m_AccessTokenResponse.ScreenName = string.Empty;
    }

    #endregion

    #endregion


    #region PlayerPrefs
    /// <summary>
    /// Keys under which OnAccessTokenCallback saves the credentials and LoadTwitterUserInfo reads
    /// them back.
    /// </summary>
    private const string PLAYER_PREFS_TWITTER_USER_ID = "TwitterUserID";
    private const string PLAYER_PREFS_TWITTER_USER_SCREEN_NAME = "TwitterUserScreenName";
    private const string PLAYER_PREFS_TWITTER_USER_TOKEN = "TwitterUserToken";
    private const string PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET = "TwitterUserTokenSecret";

    private void LoadTwitterUserInfo()
    {
        // Always creates a response object, even with nothing saved, so PostTweet can tell logged
        // out (empty screen name) from not yet loaded (null).
        m_AccessTokenResponse = new AccessTokenResponse();
        m_AccessTokenResponse.UserId = PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_ID);
        m_AccessTokenResponse.ScreenName = PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME);
        m_AccessTokenResponse.Token = PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_TOKEN);
        m_AccessTokenResponse.TokenSecret = PlayerPrefs.GetString(PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET);

        if (!string.IsNullOrEmpty(m_AccessTokenResponse.Token) && !string.IsNullOrEmpty(m_AccessTokenResponse.ScreenName) && !string.IsNullOrEmpty(m_AccessTokenResponse.Token) && !string.IsNullOrEmpty(m_AccessTokenResponse.TokenSecret))
        {
            var log = "LoadTwitterUserInfo - succeeded";
            log += "\n    UserId : " + m_AccessTokenResponse.UserId;
            log += "\n    ScreenName : " + m_AccessTokenResponse.ScreenName;
            log += "\n    Token : " + m_AccessTokenResponse.Token;
            log += "\n    TokenSecret : " + m_AccessTokenResponse.TokenSecret;
        }
    }
    #endregion

    #region Callbacks

    private void OnRequestTokenCallback(bool success, RequestTokenResponse response)
    {
       

        if (success)
        {
            var log = "OnRequestTokenCallback - succeeded";
            log += "\n    Token : " + response.Token;
            log += "\n    TokenSecret : " + response.TokenSecret;

            m_RequestTokenResponse = response;

            // The code the user obtains comes back through OnReceiveParseString, which calls
            // CheckPIN.
            API.OpenAuthorizationPage(response.Token);
        }
        else
        {
            
        }
    }
    private static RequestTokenResponse m_RequestTokenResponse;
    private static AccessTokenResponse m_AccessTokenResponse;

    private void OnAccessTokenCallback(bool success, AccessTokenResponse response)
    {
        
        if (success)
        {
            var log = "OnAccessTokenCallback - succeeded";
            log += "\n    UserId : " + response.UserId;
            log += "\n    ScreenName : " + response.ScreenName;
            log += "\n    Token : " + response.Token;
            log += "\n    TokenSecret : " + response.TokenSecret;
            
            m_AccessTokenResponse = response;
    
            PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_ID, response.UserId);
            PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_SCREEN_NAME, response.ScreenName);
            PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_TOKEN, response.Token);
            PlayerPrefs.SetString(PLAYER_PREFS_TWITTER_USER_TOKEN_SECRET, response.TokenSecret);

            MainSocialController.ShowTwitterNotification(response.ScreenName, success);
            
            // Runs after the response is stored, so PostTweet sees the new screen name and posts
            // instead of queueing again.
            if (!String.IsNullOrEmpty(queueMessage))
            {
                PostTweet(queueMessage);
                queueMessage = string.Empty;
            }

        }
        else
        {
            // A blank screen name is passed so the notification can still report failure.
            MainSocialController.ShowTwitterNotification(" ", success);
        }
    }

    private void OnPostTweet(bool success)
    {

        if (success)
        {
            MainSocialController.ShowToast(Initializer.Localize("androidtwMsgSuccess"));

        }
    }
    #endregion

    
    private void Start()
    {
        LoadTwitterUserInfo();
    }

    public void OnReceiveParseString(string code)
    {
        // The literal "error" marks a failed code; in every case the status is reset and IsParsing
        // is cleared.
        if (!string.IsNullOrEmpty(code) && code!="error")
        {
            CheckPIN(code);
        }
        MainSocialController.SetStatus(0);
        API.IsParsing = false;
    }
    
}
