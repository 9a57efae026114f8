// Stands in for the AppsFlyer SDK: the attribution service is an outside server, so this only
// records that it was started and the events handed to it.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static bool Started { get; private set; }

    public static readonly List<string> SentEvents = new List<string>();

    public static void Start()
    {
        Started = true;
    }

    public static void SendEvent(string eventName, Dictionary<string, string> values)
    {
        SentEvents.Add(eventName);
    }
}
