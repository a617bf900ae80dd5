/*
 * Response type carrying the blacklist type as a string.
 */
using UnityEngine;

namespace ElriNix.Android.SDK.Unity.Response
{
	public class BlacklistedResponse : Response
	{
		public string blacklistType;
	}
}
