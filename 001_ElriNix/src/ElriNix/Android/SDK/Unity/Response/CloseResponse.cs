/*
 * Response subclass adding no fields; only its type distinguishes it.
 */
using UnityEngine;

namespace ElriNix.Android.SDK.Unity.Response
{
    public class CloseResponse : Response
    {
    }
}
