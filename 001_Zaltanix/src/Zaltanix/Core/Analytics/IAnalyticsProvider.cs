namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Hands the game's analytics events to an analytics service.
    /// </summary>
    public interface IAnalyticsProvider
    {
        void Initialize();

        /// <summary>
        /// True when the service took the event.
        /// </summary>
        bool SendEvent(AnalyticsEvent analyticsEvent);
    }
}
