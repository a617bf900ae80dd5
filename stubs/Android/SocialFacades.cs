// Stands in for the sign-in plug-ins (the game's FacebookFacade and VkontakteFacade, com.unity3d.Plugin.TwitterFacade and TwitterDialog): there is no sign-in service, so nobody is signed in; a screenshot is saved as a file; calls not listed here do nothing.
using UnityEngine;

public static class JavaFacebookFacade
{
	public static bool isSessionValid()
	{
		return false;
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

public static class JavaVkontakteFacade
{
	public static bool IsSessionValid()
	{
		return false;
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
