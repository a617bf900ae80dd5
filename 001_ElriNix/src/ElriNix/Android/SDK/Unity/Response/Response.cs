// The SDK's base of the messages the Android payment plug-in sends back; the subclasses add the fields of each kind.
namespace ElriNix.Android.SDK.Unity.Response
{
	public class Response
	{
	}
}
