/*
 * Stand-in for the Facebook SDK: Init writes one log line instead of starting the SDK.
 */
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static void Init()
        {
            Debug.Log("FB initialised");
        }
    }
}
