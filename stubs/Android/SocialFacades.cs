// Stands in for the sign-in plug-ins (the game's FacebookFacade and VkontakteFacade, com.unity3d.Plugin.TwitterFacade and TwitterDialog): there is no sign-in service, so nobody is signed in unless a test lets the next sign-in through (AcceptNextSignIn); a signed-in network keeps each post, screenshot posts included, and answers it as posted through the plug-in's callback; Facebook's login with a message signs in when needed and then posts the message; a screenshot is saved as a file; calls not listed here do nothing.
using System.Collections.Generic;
using UnityEngine;

public static class JavaFacebookFacade
{
	internal static int acceptedSignIns;
	internal static bool signedIn;
	// The messages posted while signed in.
	public static readonly List<string> Posts = new List<string>();

	// Test only: the next sign-in succeeds, and the plug-in tells the game in a later frame.
	public static void AcceptNextSignIn()
	{
		acceptedSignIns++;
	}

	// Signs in when needed, then posts the message.
	public static void OnLoginButtonClickedWithMessage(string message, string name, string link, string description, string picture, string caption)
	{
		if (!signedIn)
		{
			if (acceptedSignIns <= 0) return;
			acceptedSignIns--;
			signedIn = true;
			AndroidStandIns.Answer("OnFacebookLoggedIn", "true");
		}
		PostCustomMessage(message, name, link, description, picture, caption, 0);
	}

	public static void OnLogoutButtonClicked()
	{
		signedIn = false;
		AndroidStandIns.Answer("OnFacebookLoggedOut", "true");
	}

	public static bool isSessionValid()
	{
		return signedIn;
	}

	public static void PostCustomMessage(string message, string name, string link, string description, string picture, string caption, int postType)
	{
		if (!signedIn) return;
		Posts.Add(message);
		AndroidStandIns.Answer("OnPostMade", "true");
	}

	// The screenshot is posted with its message; the game hears of it as of a daily screenshot.
	public static void PostScreenshot(string message, string name, string link, string description, int[] colorInt, int width, int height)
	{
		if (!signedIn) return;
		Posts.Add(message);
		AndroidStandIns.Answer("OnScreenshotPosted", "true");
	}

	public static object GetCurrentUserObj()
	{
		return null;
	}

	public static object GetFacebookFriends()
	{
		return null;
	}

	// The screenshot (ARGB pixels, top row first) written as a PNG file at path, as the device saved it to the gallery.
	public static void SaveScreenshot(string path, int[] colorInt, int width, int height)
	{
		Texture2D t = new Texture2D(width, height);
		for (int i = 0; i < colorInt.Length; i++)
		{
			int c = colorInt[i];
			t.SetPixel(i % width, height - 1 - i / width, new Color32((byte)(c >> 16), (byte)(c >> 8), (byte)c, (byte)(c >> 24)));
		}
		System.IO.File.WriteAllBytes(path, t.EncodeToPNG());
	}
}

// The plug-in keeps its session token in the game's PlayerPrefs, where the game reads it.
public static class JavaVkontakteFacade
{
	internal static int acceptedSignIns;
	public static readonly List<string> Posts = new List<string>();

	// Test only: the next sign-in succeeds.
	public static void AcceptNextSignIn()
	{
		acceptedSignIns++;
	}

	public static void LoginVkontakteWithMessage(string message, string caption, string link, string description, string picture, string name)
	{
		if (acceptedSignIns <= 0) return;
		acceptedSignIns--;
		PlayerPrefs.SetString("access_token_vk", "stand-in");
		AndroidStandIns.Answer("OnVkontakteLoggedIn", "true");
	}

	public static bool IsSessionValid()
	{
		return PlayerPrefs.GetString("access_token_vk", string.Empty).Length > 0;
	}

	public static void PostCustomMessage(string message, string caption, string link, string description, string picture, string name, int postType)
	{
		if (!IsSessionValid()) return;
		Posts.Add(message);
		AndroidStandIns.Answer("OnVKPostMade", "true");
	}

	public static void PostScreenshot(string message, string name, string link, string description, int[] colorInt, int width, int height)
	{
		if (!IsSessionValid()) return;
		Posts.Add(message);
		AndroidStandIns.Answer("OnScreenshotPosted", "true");
	}
}

public static class JavaTwitterFacade
{
	public static void OnLoginToast(object activity, string userName, bool success)
	{
		Debug.Log("Toast: Twitter " + (success ? "signed in " : "not signed in ") + userName);
	}

	public static void OnToastMessage(object activity, string text)
	{
		Debug.Log("Toast: " + text);
	}
}

// The login web page's state: no page is ever parsed while nobody signs in.
public static class JavaTwitterDialog
{
	static int parseStatus;

	public static int GetParseStatus()
	{
		return parseStatus;
	}

	public static void SetParseStatus(int status)
	{
		parseStatus = status;
	}

	public static string GetParsedHtml()
	{
		return string.Empty;
	}
}
