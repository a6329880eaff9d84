// Stand-in for GameAnalytics (analytics service): each event is logged as one line instead of sent.
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType { Source, Sink }

    public enum GAProgressionStatus { Complete }

    public static class GameAnalytics
    {
        /// <summary>
        /// Events only go to the log here; GameAnalytics itself sends them to its servers.
        /// </summary>
        public static void NewDesignEvent(string eventName) =>
            Debug.Log("GameAnalytics design: " + eventName);

        public static void NewResourceEvent(GAResourceFlowType flow, string currency, float amount, string itemType, string itemId) =>
            Debug.Log($"GameAnalytics resource: {flow} {currency} {amount} {itemType} {itemId}");

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) =>
            Debug.Log($"GameAnalytics progression: {status} {progression01} {score}");
    }
}
