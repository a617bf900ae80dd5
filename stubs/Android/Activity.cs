// Stands in for the game's activity (com.talritec.myrailway.RailsActivity) and com.unity3d.player.UnityPlayer: nothing the game depends on; calls not listed here do nothing.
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
}

public static class JavaUnityPlayer
{
	public static object currentActivity = typeof(JavaRailsActivity);
}
