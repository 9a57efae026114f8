/*
 * Integration test that seeds KILLED_ZOMBIES at zero and checks that successive AddProgress calls
 * accumulate. It expects 0 at first, 5 after adding 5, and 6 after adding 1 more.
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
    public class TestComplexStatistic : Tests.Test
    {
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _gameDynamicModel;
        [Inject]
        private IStatisticsProvider _statisticsProvider;
        [Inject]
        private Statistic.Factory _statisticsFactory;

        protected override void SetupData() {
            // The same reset as in the other statistics tests, so the first read starts at zero.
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

            // Trace: 5 plus 1 gives 6, so the second add must build on the first rather than
            // replace it.
            _statisticsProvider.AddProgress("KILLED_ZOMBIES", 1);

            value = _statisticsProvider.GetProgressValue("KILLED_ZOMBIES");
            IntegrationTest.Assert(value == 6, "Expected 6, received " + (value));

            IntegrationTest.Pass();


        }

        protected override void CleanData() {
            
        }
    }
}
