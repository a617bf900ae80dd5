/*
 * Routes Twitter callbacks from TwitterAndroidManager's static events to the game's UI and social
 * logic, and keeps one instance alive across scenes. Handlers subscribe on enable and unsubscribe
 * on disable. TwitterAndroid.pendingEvents works as a first-in, first-out queue. Each success or
 * failure consumes the entry at its head. On success, the handler reacts according to that entry's
 * type and then starts the next queued request. A generic success toast is shown unless the
 * finished request's type gave its own feedback.
 */
using UnityEngine;

public class TwitterAndroidEventListener : MonoBehaviour {
    /// <summary>
    /// Keeps the first instance alive across scene loads. Any later copy destroys its whole
    /// GameObject, so only one listener handles each event.
    /// </summary>
    void Awake() {
    if (Instance == null) {
      Instance = this;
      DontDestroyOnLoad(this);
    } else {
      Destroy(gameObject);
    }
  }

  private static TwitterAndroidEventListener Instance = null;
    /// <summary>
    /// Each subscription here has a matching removal in OnDisable. A new manager event needs both,
    /// or a disabled listener keeps receiving it.
    /// </summary>
    void OnEnable() {
		TwitterAndroidManager.loginDidSucceedEvent += loginDidSucceedEvent;
		TwitterAndroidManager.loginDidFailEvent += loginDidFailEvent;
		TwitterAndroidManager.requestSucceededEvent += requestSucceededEvent;
		TwitterAndroidManager.requestFailedEvent += requestFailedEvent;
		TwitterAndroidManager.twitterInitializedEvent += twitterInitializedEvent;
	}

	void OnDisable() {
		TwitterAndroidManager.loginDidSucceedEvent -= loginDidSucceedEvent;
		TwitterAndroidManager.loginDidFailEvent -= loginDidFailEvent;
		TwitterAndroidManager.requestSucceededEvent -= requestSucceededEvent;
		TwitterAndroidManager.requestFailedEvent -= requestFailedEvent;
		TwitterAndroidManager.twitterInitializedEvent -= twitterInitializedEvent;
	}
    
	void loginDidSucceedEvent( string username ) {
		ESDebug.Log("loginDidSucceedEvent.  username: " + username );
        MainSocialController.ShowToast(username + Initializer.Localize("androidtwLoginSuccess"));
        MainSocialController.OnTwitterLoggedIn();
        // A message queued before login is shared right after the login succeeds, then cleared so
        // a later login does not post it again.
        if (!string.IsNullOrEmpty(MainSocialController.queueMessage))
        {
            MainSocialController.ShareTwitter(MainSocialController.queueMessage, 6);
            MainSocialController.queueMessage = string.Empty;
        }
        TwitterAndroid.getFollowers();
        DialogController.ShowOfferDialog(OfferDialogType.OfferTwitterBackground);
	}
    /// <summary>
    /// Records the screen name as the current user's Twitter id only when it is non-empty. A null
    /// or empty name is only logged.
    /// </summary>
    private void credentialsVerified(string screen_name)
    {
        ESDebug.Log("credentials_verified : " + screen_name);
        if (!string.IsNullOrEmpty(screen_name))
        {
            DataServerCS.setCurrentUserTwitterId(screen_name);
        }
    }

	void loginDidFailEvent( string error ) {
		ESDebug.Log("loginDidFailEvent. error: " + error );
        // A user who cancels login produces the error string "cancelled", which is logged but
        // shows no failure toast.
        if (error != "cancelled")
        {
            MainSocialController.ShowToast(Initializer.Localize("androidtwLoginFailed"));
        }
	}


	void requestSucceededEvent( object response ) {
        // Branches that give their own feedback set this to false. It stays true for UPDATE,
        // DIRECT_MESSAGE, an INVITATION with an empty receiver, and an empty queue.
        bool logResult = true;
		ESDebug.Log( "requestSucceededEvent" );
        // The head entry is taken to be the request that just finished, so its type decides how
        // the response is handled.
        if (TwitterAndroid.pendingEvents.Count > 0)
        {
            if (TwitterAndroid.pendingEvents[0].type == TwitterEvents.UPDATE_IMAGE)
            {
                GameObject taskController = GameObject.Find("TaskController");
                taskController.SendMessage("OnScreenshotMade", SendMessageOptions.DontRequireReceiver);
                MainSocialController.OnPostScreenshotMade();
                logResult = false;
                MainSocialController.ShowToast(Initializer.Localize("twitterScreenshotPosted"));
            }
            else if (TwitterAndroid.pendingEvents[0].type == TwitterEvents.FOLLOWERS)
            {
                TwitterAndroid.ProceedFollowersLog(response);
                logResult = false;
            }
            else if (TwitterAndroid.pendingEvents[0].type == TwitterEvents.INVITATION)
            {
                string receiver = TwitterAndroid.pendingEvents[0].receiver;
                if (!string.IsNullOrEmpty(receiver))
                {
                    logResult = false;
                    MainSocialController.ShowToast(string.Format(Initializer.Localize("twitterInvitationPosted"), receiver));

                }
            }
            else if (TwitterAndroid.pendingEvents[0].type == TwitterEvents.UPDATE)
            {
                MainSocialController.OnTWPostMade();
            }
            else if (TwitterAndroid.pendingEvents[0].type == TwitterEvents.DIRECT_MESSAGE)
            {
                ESDebug.Log("Direct message has been sent");
            }
            else if (TwitterAndroid.pendingEvents[0].type == TwitterEvents.UPDATE_BACKGROUND)
            {
                ESDebug.Log("Background updated");
                logResult = false;
                MainSocialController.ShowToast(Initializer.Localize("twitterBackgroundChanged"));
                int gemBonus = MainSocialController.GetBonusForTwitterBackground();
                Core.addMoney(gemBonus, StatType.TwitterBackground);
             
            }
            else if (TwitterAndroid.pendingEvents[0].type == TwitterEvents.VERIFY)
            {
                ESDebug.Log("Verify Credentials done");
                TwitterAndroid.ProceedCredentialsLog(response);
                logResult = false;
            }
            // The head is removed before the next entry is dispatched, which keeps the queue
            // aligned with callbacks. With entries A, B and C, A's success removes A and starts B,
            // and B then sits at the head for its own callback.
            TwitterAndroid.pendingEvents.RemoveAt(0);

            if (TwitterAndroid.pendingEvents.Count > 0)
            {
                // Each queued type is sent again with false as its last argument. A VERIFY entry
                // has no branch here, so it stays at the head without being sent.
                TwitterEventInfo pendingEvent = TwitterAndroid.pendingEvents[0];
                if (pendingEvent.type == TwitterEvents.UPDATE_IMAGE)
                {
                    TwitterAndroid.postUpdateWithColorArray(pendingEvent.update, pendingEvent.img, pendingEvent.width, pendingEvent.height, false);

                }
                else if (pendingEvent.type == TwitterEvents.FOLLOWERS)
                {
                    TwitterAndroid.getFollowers(false);
                }
                else if (pendingEvent.type == TwitterEvents.UPDATE)
                {
                    TwitterAndroid.postUpdate(pendingEvent.update, pendingEvent.msgType, false);
                }
                else if (pendingEvent.type == TwitterEvents.DIRECT_MESSAGE)
                {
                    TwitterAndroid.DirectMessageToFriend(pendingEvent.receiver, pendingEvent.update, false);
                }
                else if (pendingEvent.type == TwitterEvents.UPDATE_BACKGROUND)
                {
                    TwitterAndroid.UpdateProfileBackgroundImage(false);
                }
                else if (pendingEvent.type == TwitterEvents.INVITATION)
                {
                    TwitterAndroid.postInvitation(pendingEvent.update, pendingEvent.receiver, false);
                }

            }

        }
        else
        {
            ESDebug.logObject(response);
        }

        // This check does not depend on the queue. A Hashtable response whose screen_name matches
        // one of three fixed account names sets the autoTWFollowed preference to 1.
        System.Collections.Hashtable friendsList = response as System.Collections.Hashtable;
        if (friendsList != null && friendsList["screen_name"] != null)
        {
            if (friendsList["screen_name"].ToString() == "ExampleStudioEast" ||
                friendsList["screen_name"].ToString() == "ExampleStudio" ||
                friendsList["screen_name"].ToString() == "ExampleStudioApps")
            {
                PlayerPrefs.SetInt("autoTWFollowed", 1);
            }
        }
        if (logResult)
        {
            MainSocialController.ShowToast(Initializer.Localize("androidtwMsgSuccess"));
        }
	}


	void requestFailedEvent( string error ) {
	    ESDebug.Log( "requestFailedEvent. error: " + error );
        // Drops the failed head entry so the next callback matches the next request. No following
        // request is started here, and the guard stops an empty queue from throwing.
        if (TwitterAndroid.pendingEvents.Count > 0)
        {
            TwitterAndroid.pendingEvents.RemoveAt(0);
        }
		MainSocialController.ShowToast(Initializer.Localize("androidtwMsgFailed"));
	}

	void twitterInitializedEvent() {
	    
	}
}
