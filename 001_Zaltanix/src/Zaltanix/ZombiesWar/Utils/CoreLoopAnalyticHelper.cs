using Zaltanix.Core.Analytics;

namespace Zaltanix.ZombiesWar.Utils
{
    /// <summary>
    /// Follows the game's core loop: win a battle, claim the chest it gave, upgrade or unlock a card
    /// with what came out. A step counts only after the one before it, and the loop starts over
    /// once complete.
    /// </summary>
    public static class CoreLoopAnalyticHelper
    {
        public enum Step
        {
            Win,
            ClaimChest,
            UpgradeOrUnlock
        }

        private static int _nextStep;
        private static int _completedLoops;

        /// <summary>
        /// True when this step closes the loop.
        /// </summary>
        public static bool CompleteStep(Step step)
        {
            if ((int)step != _nextStep)
            {
                return false;
            }

            _nextStep++;
            if (_nextStep <= (int)Step.UpgradeOrUnlock)
            {
                return false;
            }

            _nextStep = 0;
            _completedLoops++;
            return true;
        }

        public static void SendAnalytic(IAnalyticsProvider analyticsProvider)
        {
            analyticsProvider.SendEvent(new DesignEvent("CoreLoop", groups: new[] { "CoreLoop" }, value: _completedLoops));
        }
    }
}
