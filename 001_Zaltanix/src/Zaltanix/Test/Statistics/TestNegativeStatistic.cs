/*
 * Integration test that seeds KILLED_ZOMBIES at zero, adds 5 and expects 5. It then adds −5 and
 * still expects 5, so negative progress must leave the value unchanged.
 */
using System;
using zaltanix.corebase;
using Zaltanix.Core.Game.Base.Model.Statistics;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Game;
using Zaltanix.Tests;
using Newtonsoft.Json;
using Zenject;

namespace Zaltanix.Test.Statistics
{
    [IntegrationTest.DynamicTest("TestStatistics")]
    public class TestNegativeStatistic : Tests.Test
    {
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _gameDynamicModel;
        [Inject]
        private IStatisticsProvider _statisticsProvider;
        [Inject]
        private Statistic.Factory _statisticsFactory;

        protected override void SetupData() {
            var stat = new StatisticsDynamicModel {id = "KILLED_ZOMBIES", int_value = 0, string_value = String.Empty};
            _gameDynamicModel.SetStatistic(stat.id, stat);
        }

        protected override void DoTest() {
            int value = _statisticsProvider.GetProgressValue("KILLED_ZOMBIES");
            IntegrationTest.Assert(value == 0, "Expected 0, received " + (value));

            // Trace: 0 plus 5 gives 5.
            _statisticsProvider.AddProgress("KILLED_ZOMBIES",5);

            value = _statisticsProvider.GetProgressValue("KILLED_ZOMBIES");
            IntegrationTest.Assert(value == 5, "Expected 5, received " + (value));

            // Plain addition would give 5 − 5 = 0. The assert below instead requires the value to
            // stay 5.
            _statisticsProvider.AddProgress("KILLED_ZOMBIES", -5);

            value = _statisticsProvider.GetProgressValue("KILLED_ZOMBIES");
            IntegrationTest.Assert(value == 5, "Expected 5, received " + (value));

            IntegrationTest.Pass();


        }

        protected override void CleanData() {
            
        }
    }
}
