// Stands in for the Android Twitter plug-in's TwitterAndroidManager: the static events through which the plug-in answers.
using System;

public class TwitterAndroidManager
{
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<object> requestSucceededEvent;
	public static event Action<string> loginDidFailEvent;
	public static event Action<string> requestFailedEvent;
	public static event Action twitterInitializedEvent;

	// Stand-in only (AndroidStandIns.Register): the listeners of an earlier start are gone with its engine.
	internal static void Reset()
	{
		loginDidSucceedEvent = null; requestSucceededEvent = null; loginDidFailEvent = null; requestFailedEvent = null; twitterInitializedEvent = null;
	}

	public static void loginDidFail(string error)
	{
		if (loginDidFailEvent != null) loginDidFailEvent(error);
	}

	public static void loginDidSucceed(string username)
	{
		if (loginDidSucceedEvent != null) loginDidSucceedEvent(username);
	}

	public static void requestSucceeded(object response)
	{
		if (requestSucceededEvent != null) requestSucceededEvent(response);
	}

	public static void requestFailed(string error)
	{
		if (requestFailedEvent != null) requestFailedEvent(error);
	}

	public static void twitterInitialized()
	{
		if (twitterInitializedEvent != null) twitterInitializedEvent();
	}
}
