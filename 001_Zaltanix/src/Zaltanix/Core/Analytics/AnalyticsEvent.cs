namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Base of the events an IAnalyticsProvider sends.
    /// </summary>
    public abstract class AnalyticsEvent
    {
    }
}
