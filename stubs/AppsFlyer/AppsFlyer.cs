// Stands in for the AppsFlyer SDK: the attribution service is an outside server, so this takes
// the start and the events handed to it and sends nothing.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void Start()
    {
    }

    public static void SendEvent(string eventName, Dictionary<string, string> values)
    {
    }
}
