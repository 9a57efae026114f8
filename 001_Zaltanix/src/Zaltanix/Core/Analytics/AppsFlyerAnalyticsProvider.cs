/*
 * Passes each design event to AppsFlyer with its parameter dictionary; its Groups and Value are
 * not sent. Any other event type returns false and is not sent.
 */
namespace Zaltanix.Core.Analytics
{
    /// <summary>
    /// Sends the game's design events to AppsFlyer, by name.
    /// </summary>
    public class AppsFlyerAnalyticsProvider : IAnalyticsProvider, Zenject.IInitializable
    {
        public void Initialize()
        {
            // Zenject calls this once the container is built, because the provider is bound as
            // IInitializable.
            AppsFlyer.Start();
        }

        public bool SendEvent(AnalyticsEvent analyticsEvent)
        {
            var design = analyticsEvent as DesignEvent;
            if (design == null)
            {
                return false;
            }
            AppsFlyer.SendEvent(design.Name, design.Parameters);
            return true;
        }
    }
}
