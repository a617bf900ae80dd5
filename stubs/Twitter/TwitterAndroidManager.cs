// Stands in for the Android Twitter plug-in's TwitterAndroidManager: the static events through which the plug-in answers.
using System;

public class TwitterAndroidManager
{
#pragma warning disable 67 // nobody signs in here, so the success events are never raised
	public static event Action<string> loginDidSucceedEvent;
	public static event Action<object> requestSucceededEvent;
#pragma warning restore 67
	public static event Action<string> loginDidFailEvent;
	public static event Action<string> requestFailedEvent;
	public static event Action twitterInitializedEvent;

	public static void loginDidFail(string error)
	{
		if (loginDidFailEvent != null) loginDidFailEvent(error);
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
