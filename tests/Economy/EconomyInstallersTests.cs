/*
 * Runs the economy scene with no installers, no scene objects and a single frame, then uses the
 * project context's bindings. A quest built through its factory tracks the global WINS statistic,
 * the sale and chat message factories create objects, and the ranking controller is the same
 * instance under both of its bindings.
 */
using System;
using Game.Scripts.Installers;
using UnityEngine;
using Xunit;
using Zaltanix.Assets.Game.Scripts.Installers;
using Zaltanix.Core.Game.Base.Installers;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Game;
using Zaltanix.Game.Installers;
using zaltanix.core.game.chat;
using zaltanix.corebase;
using zaltanix.game;
using zaltanix.ranking;
using Zenject;

[Collection("Engine")]
public class EconomyInstallersTests : IDisposable
{
    public void Dispose()
    {
        Engine.Reset();
    }

    [Fact]
    public void TheGamesEconomyInstallersBindSystemsThatWorkTogether()
    {
        Engine.Reset();
        // With a null server URL, no installers and no objects, only the project context's
        // bindings are under test.
        var container = EconomyScene.Run(null, new Type[0], new Type[0], 1);

        var data = new QuestDynamicModel { id = "q-001", goal_start_amount = new[] { 1 } };
        // With a start amount of 1 and a goal of 2, two wins leave the quest incomplete and a
        // third completes it.
        var quest = container.Resolve<Quest.Factory>().Create(new QuestStaticModel { id = "q", goal_check = new[] { QuestsSystem.CHECK_STATISTIC },
            goal_context = new[] { "GLOBAL" }, goal_parameter = new[] { "WINS" }, goal_value = new[] { 2 } }, data);
        container.Resolve<IWarehouse<Quest>>().Register(quest.Id, quest);
        container.Resolve<StatisticsSystem>().AddProgress("WINS", 2);

        Assert.Same(quest, container.Resolve<QuestsSystem>().FindQuest("q-001"));
        Assert.False(container.Resolve<QuestsSystem>().CheckQuestCompletion(quest));
        // Progress added through the interface counts toward the same quest, so both bindings feed
        // the same statistic.
        container.Resolve<IStatisticsProvider>().AddProgress("WINS", 1);
        Assert.True(container.Resolve<QuestsSystem>().CheckQuestCompletion(quest));
        Assert.IsType<Sale>(container.Resolve<SaleFactory>().Create());
        Assert.NotNull(container.Resolve<IFactory<ChatMessage>>().Create());
        Assert.Same(container.Resolve<IRankingController>(), container.Resolve<RankingController>());
    }
}
