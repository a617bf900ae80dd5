/*
 * Keeps static power-mode state; OnSceneLoaded marks the scene loaded, switches to screen-on mode
 * and unblocks GUI mouse input.
 */
using UnityEngine;

public class SleepController : MonoBehaviour
{
	const double timeInterval = 180000;
	enum PowerMode
	{
		SCREEN_ON = 0,
		DEFAULT = 1,
	}
	static PowerMode CurrentMode = PowerMode.DEFAULT;
	static double lastTouchTime = 0;

	static bool isSceneLoaded = false;

	public static void OnSceneLoaded()
	{
		// Records the current Core time as the last touch time when the scene loads.
		lastTouchTime = Core.getTime();
		CurrentMode = PowerMode.SCREEN_ON;
		isSceneLoaded = true;
		GUIMouseHandler.blocked = false;
	}
}
