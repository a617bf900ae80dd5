// Stands in for TwitterAuth.API (the OAuth sign-in helper): there is no sign-in service, so each token request and tweet reports failure to its callback.
using System.Collections;

namespace TwitterAuth
{
	public class API
	{
		public static bool IsParsing;

		public static IEnumerator GetRequestToken(string consumerKey, string consumerSecret, RequestTokenCallback callback)
		{
			callback(false, null);
			yield break;
		}

		public static IEnumerator GetAccessToken(string consumerKey, string consumerSecret, string requestToken, string pin, AccessTokenCallback callback)
		{
			callback(false, null);
			yield break;
		}

		public static IEnumerator PostTweet(string text, string consumerKey, string consumerSecret, AccessTokenResponse response, PostTweetCallback callback)
		{
			callback(false);
			yield break;
		}

		// No request token is ever handed out, so there is no page to open.
		public static void OpenAuthorizationPage(string requestToken)
		{
		}
	}
}
