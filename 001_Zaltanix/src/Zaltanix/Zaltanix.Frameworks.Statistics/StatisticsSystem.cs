using Zaltanix.Core.Game.Base.Model.Statistics;
using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Frameworks.Statistics
{
    /// <summary>
    /// Keeps the player's statistics in the local player's dynamic model. Statistics are counters:
    /// they only grow, so an amount below zero is ignored.
    /// </summary>
    public class StatisticsSystem : IStatisticsProvider
    {
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _gameDynamicModel;

        public int GetProgressValue(string id, int defaultValue = 0)
        {
            StatisticsDynamicModel statistic = _gameDynamicModel.GetStatistic(id);
            return statistic == null ? defaultValue : statistic.int_value;
        }

        public void AddProgress(string id, int amount)
        {
            if (amount < 0)
            {
                return;
            }

            StatisticsDynamicModel statistic = _gameDynamicModel.GetStatistic(id);
            if (statistic == null)
            {
                statistic = new StatisticsDynamicModel { id = id, string_value = string.Empty };
                _gameDynamicModel.SetStatistic(id, statistic);
            }

            statistic.int_value += amount;
        }
    }
}
