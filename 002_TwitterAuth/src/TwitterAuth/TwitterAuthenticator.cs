/*
 * Callback signatures for the result of access-token, request-token and tweet-posting operations,
 * each with a success flag.
 */
using System.Security.Cryptography;

namespace TwitterAuth
{
    public delegate void AccessTokenCallback(bool success, AccessTokenResponse response);
    public delegate void RequestTokenCallback(bool success, RequestTokenResponse response);
    public delegate void PostTweetCallback(bool success);
}
