// Stands in for the GameAnalytics SDK: the analytics service is an outside server, so this only
// records the events handed to it, in order, for whoever wants to read them.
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
        public static bool Initialized { get; private set; }

        public static readonly List<string> SentEvents = new List<string>();

        public static void Initialize()
        {
            Initialized = true;
        }

        public static void NewDesignEvent(string eventId, float? value, IDictionary<string, string> fields)
        {
            var text = "design:" + eventId + (value.HasValue ? "=" + value.Value : "");
            if (fields != null)
            {
                foreach (var field in fields)
                {
                    text += " " + field.Key + "=" + field.Value;
                }
            }
            SentEvents.Add(text);
        }

        public static void NewBusinessEvent(string currency, float amount, string itemType, string itemId, string receipt)
        {
            SentEvents.Add("business:" + currency + ":" + amount + ":" + itemType + ":" + itemId + ":" + receipt);
        }

        public static void NewResourceEvent(ResourceFlow flow, string currency, float amount, string itemType, string itemId)
        {
            SentEvents.Add("resource:" + flow + ":" + currency + ":" + amount + ":" + itemType + ":" + itemId);
        }

        public static void NewErrorEvent(string severity, string message)
        {
            SentEvents.Add("error:" + severity + ":" + message);
        }
    }
}
