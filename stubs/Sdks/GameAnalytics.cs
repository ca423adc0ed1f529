/*
 * Stand-in for the GameAnalytics SDK: each call writes one log line instead of sending an event.
 */
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static void Initialize()
        {
            Debug.Log("GameAnalytics initialised");
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
        {
            Debug.Log("GameAnalytics progression " + progressionStatus + " " + progression01);
        }

        public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
        {
            Debug.Log("GameAnalytics progression " + progressionStatus + " " + progression01 + " score " + score);
        }
    }
}

namespace GameAnalyticsSDK.Setup
{
}
