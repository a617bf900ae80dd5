// Stands in for the game's activity and com.unity3d.player.UnityPlayer: nothing the game depends on; the help, blog and news pages it would open are printed; calls not listed here do nothing.
using UnityEngine;

public static class JavaRailsActivity
{
	// No external storage: the caller falls back to Application.persistentDataPath.
	public static string getExternalStoragePath()
	{
		return string.Empty;
	}

	// No push service: no Urban Airship id.
	public static string OnGetUrbanAirshipId()
	{
		return string.Empty;
	}

	// The device opens its own help (1), news (5) or blog (7) page, as the extras ask.
	public static void OnGameCenter(int loc)
	{
		Debug.Log("RailsActivity.OnGameCenter " + loc + ": the device opens its " + (loc == 1 ? "help" : loc == 5 ? "news" : loc == 7 ? "blog" : "game center") + " page");
	}
}

public static class JavaUnityPlayer
{
	public static object currentActivity = typeof(JavaRailsActivity);
}
