// Part of a plain stand-in of the Unity engine: Screen, orientations, iPhoneSettings, RuntimePlatform.
namespace UnityEngine
{
	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

	public enum DeviceOrientation { LandscapeLeft = 3, LandscapeRight = 4 }

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5, WiiPlayer = 6, WindowsEditor = 7, IPhonePlayer = 8, PS3 = 9, XBOX360 = 10,
		Android = 11
	}

	public enum iPhoneNetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaWiFiNetwork = 2 }

	public sealed class iPhoneSettings
	{
		public static iPhoneNetworkReachability internetReachability
		{
			// Always Wi-Fi in this stub. Unity reports the device's current reachability.
			get { return iPhoneNetworkReachability.ReachableViaWiFiNetwork; }
		}
	}

	public sealed class Screen
	{
		/// <summary>
		/// Fixed at 1024 x 768 until StandInSetSize changes it. Unity gives the real screen size.
		/// </summary>
		static int s_Width = 1024;
		static int s_Height = 768;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }

		// Stand-in only: the size of the screen in pixels.
		public static void StandInSetSize(int width, int height)
		{
			s_Width = width;
			s_Height = height;
		}

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
	}
}
