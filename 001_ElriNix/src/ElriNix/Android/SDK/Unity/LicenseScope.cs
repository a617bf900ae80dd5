namespace ElriNix.Android.SDK.Unity
{
	/// <summary>
	/// What a ElriNix license is bound to: user, platform or device.
	/// </summary>
	public enum LicenseScope
	{
		USER,
		PLATFORM,
		DEVICE
	}
}
