/*
 * Runs the statistics and quest-loading scene tests without a server, binding the statistics
 * installer beside each test's own installer, and checks the results. The engine is reset before
 * and after each test.
 */
using System;
using UnityEngine;
using Xunit;
using Zaltanix.Game.Installers;
using Zaltanix.Test.Statistics;
using Zaltanix.Tests.Quests;

[Collection("Engine")]
public class StatisticsAndQuestsTests : IDisposable
{
    public StatisticsAndQuestsTests()
    {
        Engine.Reset();
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    [Fact]
    public void TheFirstCommitsStatisticTestsPass()
    {
        // Null stands for the server URL, because these scenes run without one.
        EconomyScene.Run(null, new[] { typeof(DIStatisticsInstaller), typeof(DITestStatisticsInstaller) },
            new[] { typeof(TestBasicStatistic), typeof(TestComplexStatistic), typeof(TestNegativeStatistic) });

        var results = EconomyScene.Results();
        // Three scenes were run, so exactly three results must come back, each one true.
        Assert.Equal(3, results.Count);
        Assert.All(results, r => Assert.True(r.Value, r.Key));
    }

    [Fact]
    public void TestLoadQuestsPasses()
    {
        EconomyScene.Run(null, new[] { typeof(DIStatisticsInstaller), typeof(DIQuestsTestInstaller) },
            new[] { typeof(QuestsGroupController), typeof(QuestController), typeof(QuestsMenu), typeof(TestLoadQuests) });

        Assert.True(EconomyScene.Results()["TestLoadQuests"]);
    }
}
