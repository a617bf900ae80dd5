/*
 * Empty user type in this namespace, with no members.
 */
using UnityEngine;

namespace ElriNix.Android.SDK.Unity
{
	public class User
	{
	}
}
