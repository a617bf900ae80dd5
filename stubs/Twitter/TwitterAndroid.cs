// Stands in for the Android Twitter plug-in's TwitterAndroid: there is no sign-in service, so nobody is signed in and every login or request fails through TwitterAndroidManager's events, unless a test lets the next sign-in through (AcceptNextSignIn); then following the game's account succeeds, each post is kept and answered as posted in a later frame, and the requests that would read Twitter's users still fail.
using System.Collections;
using System.Collections.Generic;

public class TwitterAndroid
{
	const string NotSignedIn = "not signed in to Twitter", UserName = "stand-in";

	// Requests waiting for an answer; the head is the one being answered.
	public static List<TwitterEventInfo> pendingEvents = new List<TwitterEventInfo>();
	internal static int acceptedSignIns;
	internal static bool signedIn;
	// The tweets posted while signed in.
	public static readonly List<string> Posts = new List<string>();

	// Test only: the next sign-in succeeds.
	public static void AcceptNextSignIn()
	{
		acceptedSignIns++;
	}

	public static void init(string consumerKey, string consumerSecret)
	{
		TwitterAndroidManager.twitterInitialized();
	}

	public static bool isLoggedIn()
	{
		return signedIn;
	}

	public static string getUsername()
	{
		return signedIn ? UserName : null;
	}

	public static void showLoginDialog()
	{
		if (acceptedSignIns <= 0)
		{
			TwitterAndroidManager.loginDidFail(NotSignedIn);
			return;
		}
		acceptedSignIns--;
		signedIn = true;
		TwitterAndroidManager.loginDidSucceed(UserName);
	}

	public static void logout()
	{
		signedIn = false;
	}

	// Nothing is known about any user while nobody is signed in.
	public static Hashtable GetUserInfoByScreenName(string screenName)
	{
		return new Hashtable();
	}

	// Signed in, the follow is made and nothing answers.
	public static void FollowFriends()
	{
		if (!signedIn)
			TwitterAndroidManager.requestFailed(NotSignedIn);
	}

	public static void getFollowers(bool addToQueue = true)
	{
		Send(new TwitterEventInfo { type = TwitterEvents.FOLLOWERS }, addToQueue);
	}

	public static void VerifyCredentials(bool addToQueue = true)
	{
		Send(new TwitterEventInfo { type = TwitterEvents.VERIFY }, addToQueue);
	}

	public static void postUpdate(string update, int msgType, bool addToQueue = true)
	{
		Send(new TwitterEventInfo { type = TwitterEvents.UPDATE, update = update, msgType = msgType }, addToQueue);
	}

	public static void postInvitation(string update, string receiver, bool addToQueue = true)
	{
		Send(new TwitterEventInfo { type = TwitterEvents.INVITATION, update = update, receiver = receiver }, addToQueue);
	}

	public static void DirectMessageToFriend(string receiver, string update, bool addToQueue = true)
	{
		Send(new TwitterEventInfo { type = TwitterEvents.DIRECT_MESSAGE, update = update, receiver = receiver }, addToQueue);
	}

	public static void postUpdateWithColorArray(string update, int[] img, int width, int height, bool addToQueue = true)
	{
		Send(new TwitterEventInfo { type = TwitterEvents.UPDATE_IMAGE, update = update, img = img, width = width, height = height }, addToQueue);
	}

	public static void UpdateProfileBackgroundImage(bool addToQueue = true)
	{
		Send(new TwitterEventInfo { type = TwitterEvents.UPDATE_BACKGROUND }, addToQueue);
	}

	// A queued request waits while an earlier one is unanswered; the listener sends it later with addToQueue false. The answer comes in a later frame.
	static void Send(TwitterEventInfo request, bool addToQueue)
	{
		if (addToQueue)
		{
			pendingEvents.Add(request);
			if (pendingEvents.Count > 1)
				return;
		}
		AndroidStandIns.EnsurePump();
		if (!signedIn || (request.type != TwitterEvents.UPDATE && request.type != TwitterEvents.UPDATE_IMAGE && request.type != TwitterEvents.INVITATION))
		{
			string error = signedIn ? "no Twitter users here" : NotSignedIn;
			AndroidStandIns.Post(delegate { TwitterAndroidManager.requestFailed(error); });
			return;
		}
		Posts.Add(request.update);
		AndroidStandIns.Post(delegate { TwitterAndroidManager.requestSucceeded(request.update); });
	}

	// A followers answer ({"users":[{"screen_name":...}]}) becomes the list of possible friends.
	public static void ProceedFollowersLog(object response)
	{
		Hashtable answer = response as Hashtable;
		ArrayList users = answer != null ? answer["users"] as ArrayList : null;
		if (users == null)
			return;
		ArrayList names = new ArrayList();
		foreach (Hashtable user in users)
			names.Add((string)user["screen_name"]);
		Core.setPossibleTwitterFriends(names);
	}

	// A credentials answer names the signed-in account.
	public static void ProceedCredentialsLog(object response)
	{
		Hashtable answer = response as Hashtable;
		if (answer != null && !string.IsNullOrEmpty(answer["screen_name"] as string))
			DataServerCS.setCurrentUserTwitterId((string)answer["screen_name"]);
	}
}
