/*
 * Lets a PlayMaker state send an analytics design event. The base class receives the provider by
 * injection, and SendDesignEvent sends its configured name and categories on entry, then finishes
 * in the same frame.
 */
using Zaltanix.Core.Analytics;
using HutongGames.PlayMaker;
using Zenject;

namespace Zaltanix.ZombiesWar.PlayMaker.Actions
{
    public abstract class AnalyticsAction : FsmStateAction
    {
        [Inject]
        public void InjectDependencies(IAnalyticsProvider analytics)
        {
            Analytics = analytics;
        }

        protected IAnalyticsProvider Analytics;
    }

    [ActionCategory("Zaltanix/Analytics")]
    public class SendDesignEvent : AnalyticsAction
    {
        public string Name;
        public string[] Categories;

        public override void OnEnter()
        {
            var eventData = new DesignEvent(Name, null, Categories);
            Analytics.SendEvent(eventData);

            Finish();
        }
    }
}
