// Stands in for the rewarded video ad network: it has one blank ad to give at a time. Load fetches
// it, Show plays it through to the end and uses it up.
using System;

public static class VideoAds
{
    public static bool IsReady { get; private set; }

    public static void Load(Action<bool> onLoaded)
    {
        IsReady = true;
        if (onLoaded != null)
        {
            onLoaded(true);
        }
    }

    public static void Show(string placement, Action<bool> onFinished)
    {
        bool shown = IsReady;
        IsReady = false;
        if (onFinished != null)
        {
            onFinished(shown);
        }
    }
}
