// Stands in for the GameAnalytics SDK: the analytics service is an outside server, so this takes
// the events handed to it and sends nothing.
using System.Collections.Generic;

namespace GameAnalyticsSDK
{
    public enum ResourceFlow
    {
        Source,
        Sink
    }

    public static class GameAnalytics
    {
        public static void Initialize()
        {
        }

        public static void NewDesignEvent(string eventId, float? value, IDictionary<string, string> fields)
        {
        }

        public static void NewBusinessEvent(string currency, float amount, string itemType, string itemId, string receipt)
        {
        }

        public static void NewResourceEvent(ResourceFlow flow, string currency, float amount, string itemType, string itemId)
        {
        }

        public static void NewErrorEvent(string severity, string message)
        {
        }
    }
}
