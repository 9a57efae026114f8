/*
 * Integration test that seeds the localplayer model's KILLED_ZOMBIES statistic at zero. Through
 * IStatisticsProvider it then expects a read of 0, adds 1 with KillZombie, and expects 1.
 * Test.Start runs injection and SetupData before DoTest.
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
    public class TestBasicStatistic : Tests.Test
    {
        [Inject(Id = "localplayer")]
        private IGameDynamicModel _gameDynamicModel;
        [Inject]
        private IStatisticsProvider _statisticsProvider;
        [Inject]
        private Statistic.Factory _statisticsFactory;

        protected override void SetupData() {
            // Seeding here makes the first read independent of any value an earlier run left in
            // the model.
            var stat = new StatisticsDynamicModel {id = "KILLED_ZOMBIES", int_value = 0, string_value = String.Empty};
            _gameDynamicModel.SetStatistic(stat.id, stat);
        }

        protected override void DoTest() {
            // This read goes through the provider rather than the model, so 0 shows the provider
            // sees the statistic set in SetupData.
            int value = _statisticsProvider.GetProgressValue("KILLED_ZOMBIES");
            IntegrationTest.Assert(value == 0, "Expected 0, received " + (value));

            KillZombie();

            // Trace: seeded 0, plus 1 from KillZombie, gives 1.
            value = _statisticsProvider.GetProgressValue("KILLED_ZOMBIES");
            IntegrationTest.Assert(value == 1, "Expected 1, received " + (value));

            IntegrationTest.Pass();
        }

        protected void KillZombie() {
            _statisticsProvider.AddProgress("KILLED_ZOMBIES", 1);            
        }

        protected override void CleanData() {
            
        }
    }
}
