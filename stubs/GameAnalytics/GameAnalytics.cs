// Stands in for the GameAnalytics SDK: the analytics service is an outside server, so this writes each event handed to
// it to the log, one line each, and sends nothing.
using System.Collections.Generic;
using UnityEngine;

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
            Debug.Log($"#GameAnalytics# Design {eventId} {value} {(fields == null ? "" : string.Join(" ", fields))}".TrimEnd());
        }

        public static void NewBusinessEvent(string currency, float amount, string itemType, string itemId, string receipt)
        {
            Debug.Log($"#GameAnalytics# Business {currency} {amount} {itemType} {itemId} {receipt}");
        }

        public static void NewResourceEvent(ResourceFlow flow, string currency, float amount, string itemType, string itemId)
        {
            Debug.Log($"#GameAnalytics# Resource {flow} {currency} {amount} {itemType} {itemId}");
        }

        public static void NewErrorEvent(string severity, string message)
        {
            Debug.Log($"#GameAnalytics# Error {severity} {message}");
        }
    }
}
