/*
 * Plain settable holders: one for a token and its secret, the other adding a user id and screen
 * name. Neither validates nor computes anything.
 */
using System.Security;
using System.Security.Cryptography;

namespace TwitterAuth
{
    public class RequestTokenResponse
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
    }

    public class AccessTokenResponse
    {
        public string Token { get; set; }
        public string TokenSecret { get; set; }
        public string UserId { get; set; }
        public string ScreenName { get; set; }
    }
}
