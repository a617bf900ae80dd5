// Stands in for the device side of the Android plug-ins: registers the Java class stand-ins with the engine stand-in and hands their callbacks to the game on the main thread, as UnitySendMessage did.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AndroidStandIns
{
	static readonly Queue<Action> callbacks = new Queue<Action>();
	static AndroidStandInPump pump;

	// The one entry the start program and the tests call (after Engine.Reset, if any).
	public static void Register()
	{
		lock (callbacks) callbacks.Clear();
		JavaInAppPurchaseFacade.paidPurchases = 0;
		JavaFacebookFacade.acceptedSignIns = JavaVkontakteFacade.acceptedSignIns = TwitterAndroid.acceptedSignIns = 0;
		JavaFacebookFacade.signedIn = TwitterAndroid.signedIn = false;
		JavaFacebookFacade.Posts.Clear();
		JavaVkontakteFacade.Posts.Clear();
		TwitterAndroid.Posts.Clear();
		TwitterAndroid.pendingEvents.Clear();
		TwitterAndroidManager.Reset();
		AndroidJavaObject.RegisterStandIn("com.unity3d.Plugin.GeneralFacade", typeof(JavaGeneralFacade));
		AndroidJavaObject.RegisterStandIn("com.unity3d.Plugin.InAppPurchaseFacade", typeof(JavaInAppPurchaseFacade));
		AndroidJavaObject.RegisterStandIn("com.unity3d.Plugin.TwitterFacade", typeof(JavaTwitterFacade));
		AndroidJavaObject.RegisterStandIn("com.unity3d.Plugin.TwitterDialog", typeof(JavaTwitterDialog));
		AndroidJavaObject.RegisterStandIn("FacebookFacade", typeof(JavaFacebookFacade));
		AndroidJavaObject.RegisterStandIn("VkontakteFacade", typeof(JavaVkontakteFacade));
		AndroidJavaObject.RegisterStandIn("RailsActivity", typeof(JavaRailsActivity));
		AndroidJavaObject.RegisterStandIn("com.unity3d.player.UnityPlayer", typeof(JavaUnityPlayer));
	}

	// Any thread: the callback runs in a later frame on the main thread.
	internal static void Post(Action callback)
	{
		lock (callbacks) callbacks.Enqueue(callback);
	}

	// Main thread: the plug-in's answer, a message to the game's MainSocialController in a later frame, as the device sent it.
	internal static void Answer(string method, string value)
	{
		EnsurePump();
		Post(delegate
		{
			if (MainSocialController.instance != null)
				MainSocialController.instance.gameObject.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		});
	}

	// Main thread: the object whose Update delivers the callbacks (made again after a reset).
	internal static void EnsurePump()
	{
		if (pump != null) return;
		GameObject go = new GameObject("AndroidStandIns");
		UnityEngine.Object.DontDestroyOnLoad(go);
		pump = go.AddComponent<AndroidStandInPump>();
	}

	internal static void Deliver()
	{
		while (true)
		{
			Action callback;
			lock (callbacks)
			{
				if (callbacks.Count == 0) return;
				callback = callbacks.Dequeue();
			}
			callback();
		}
	}

	// Sends the message to the live object that carries a component of that type, if there is one.
	internal static void SendTo(Type type, string method, object value)
	{
		foreach (UnityEngine.Object o in Resources.FindObjectsOfTypeAll(type))
		{
			GameObject go = ((Component)o).gameObject;
			if (go != null && go.active)
			{
				go.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
	}
}

public class AndroidStandInPump : MonoBehaviour
{
	void Update()
	{
		AndroidStandIns.Deliver();
	}
}
