using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Base.Model.Quests;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.Game;
using Zaltanix.ZombiesWar.User;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.quests;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using Zenject;
using static EconomyScene;

[Collection("Engine")]
public class QuestClaimTests : IDisposable
{
    private readonly GameServerProcess _server = new GameServerProcess();

    public void Dispose()
    {
        Engine.Reset();
        _server.Dispose();
    }

    [Fact]
    public void AQuestIsClaimedOnceForItsRewardsWhenTheProgressReportedReachesItsGoal()
    {
        Engine.Reset();
        var player = new ZombiesWarUserModel();
        var container = new DiContainer();
        BindAccount(container, _server.Url, player);
        container.Bind<IGameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsSingle();
        container.Bind<IStatisticsProvider>().To<StatisticsSystem>().AsSingle();
        container.Bind<IWarehouse<Quest>>().To<QuestsWarehouse>().AsSingle();
        container.Bind<IWarehouse<QuestGroup>>().To<QuestsGroupsWarehouse>().AsSingle();
        container.Bind<QuestsSystem>().AsSingle();
        var model = container.Resolve<IGameDynamicModel>("localplayer");
        Register(container);

        // The player's quests are registered as the dynamic model's quest refresh does.
        var staticModel = JsonConvert.DeserializeObject<GameStaticModel>(Resources.Load<TextAsset>("GameStaticModel").text);
        var groupData = model.GetQuestGroup("PERIODIC_CHEST");
        var questData = model.GetQuest(groupData.quests.Single());
        var quest = new Quest(staticModel.GetQuest(questData.template_id), questData);
        container.Resolve<IWarehouse<Quest>>().Register(quest.Id, quest);
        container.Resolve<IWarehouse<QuestGroup>>().Register(groupData.id, new QuestGroup(staticModel.GetQuestGroup(groupData.template_id), groupData));
        container.Resolve<IWarehouse<QuestGroup>>().ResolveAllReferences();
        var quests = container.Resolve<QuestsSystem>();
        var group = quests.FindQuestGroup("PERIODIC_CHEST");

        container.Resolve<IStatisticsProvider>().AddProgress("BATTLES_PLAYED", 2);
        Assert.False(quests.CheckQuestCompletion(quest));
        Assert.Equal("2/3", quest.GetVisualProgress(0));
        CallQuestClaim early = null;
        Wait(done => quests.Claim(group, quest, c => done(), c => { early = c; done(); }));
        Assert.NotNull(early);
        container.Resolve<IStatisticsProvider>().AddProgress("BATTLES_PLAYED", 1);
        Assert.True(quests.CheckQuestCompletion(quest));

        CallQuestClaim claimed = null, again = null;
        Wait(done => quests.Claim(group, quest, c => { claimed = c; done(); }, c => done()));
        Wait(done => quests.Claim(group, quest, c => done(), c => { again = c; done(); }));

        Assert.Equal("gold", claimed.questGachaReward.gacha.Single().json);
        Assert.True(quest.IsClaimed);
        Assert.Equal(1000 + 100, player.resources["gold"].Value);
        Assert.Equal(ErrorCodes.BadParameters, again.errorCode);
    }
}
