using System;
using System.Threading;
using UnityEngine;
using Xunit;
using Zaltanix.Kernel;
using Zaltanix.Messaging;
using Zaltanix.Core.Analytics;
using Zaltanix.Test.TestSales;
using Zaltanix.ZombieWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.User;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.progress;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using Zenject;
using ZombiesWar.Systems;

[Collection("Engine")]
public class ServerCallTests : IDisposable
{
    private readonly GameServerProcess _server = new GameServerProcess();
    private readonly CoreServerSettings _settings;
    private readonly ZombiesWarUserModel _player = new ZombiesWarUserModel();
    private readonly MessageBus _messageBus = new MessageBus();
    private readonly BattleData _battleData = new BattleData();
    private readonly DiContainer _container = new DiContainer();
    private readonly CallFactory _callFactory;

    public ServerCallTests()
    {
        Engine.Reset();
        _settings = new CoreServerSettings { url = _server.Url };
        var container = _container;
        container.Bind<CoreServerSettings>().FromInstance(_settings);
        container.Bind<ServerTimeController>().AsSingle();
        container.Bind<CallFactory>().AsSingle();
        container.Bind<UserModel>().WithId("localplayer").FromInstance(_player);
        container.Bind<IGameDynamicModel>().WithId("localplayer").FromInstance(new CustomGameDynamicModel());
        container.Bind<BattleData>().FromInstance(_battleData);
        container.Bind<IMessageBusGlobalSubscriber>().FromInstance(_messageBus);
        _callFactory = container.Resolve<CallFactory>();
    }

    public void Dispose()
    {
        _server.Dispose();
    }

    /// <summary>Sends the call and runs frames until its reply comes back on the frame loop.</summary>
    private bool Send(CallBase call)
    {
        bool? ok = null;
        int frameThread = Environment.CurrentManagedThreadId;
        Action<CallBase> answered = result => { Assert.Equal(frameThread, Environment.CurrentManagedThreadId); ok = result == call; };
        call.Call(reply => answered(reply), reply => { answered(reply); ok = false; });
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return ok.HasValue; }, 10000));
        return ok.Value;
    }

    [Fact]
    public void RegisteredPlayerEndsASoloBattleWithTheTokenItsStartGot()
    {
        bool loggedIn = false;
        _messageBus.Subscribe<LoginOkEvent>(e => loggedIn = true);
        var register = _callFactory.Create<CallUserRegister>();
        register.device = "test-device";
        Assert.True(Send(register));
        Assert.True(loggedIn);
        Assert.Equal(1200, _player.elo.Value);
        int gold = _player.resources["gold"].Value;

        var userController = Engine.CreateSceneObject<UserController>();
        _container.Inject(userController);
        var battles = new BattleSystem(_battleData, null, _callFactory, userController, new GameAnalyticsProvider());
        _battleData.Bot = new BotData { Id = "BOT_EASY", Elo = 1200 };
        battles.SendArenaBotMatchStartCall(_battleData);
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return _battleData.LastBattleToken != null; }, 10000));

        CallBattleEnd end = null;
        _battleData.Result = BattleData.ResultType.Win;
        battles.FinishArenaBotBattle(reply => end = reply);
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return end != null; }, 10000));
        Assert.Equal(16, end.eloDelta);
        Assert.Equal(1216, _player.elo.Value);
        Assert.Equal(gold + end.battleEndGacha[0].value, _player.resources["gold"].Value);
    }

    [Fact]
    public void CallForAnUnknownUserFailsWithTheServersErrorCode()
    {
        _settings.session = "no-such-session";
        var progress = _callFactory.Create<CallProgressSet>();
        progress.chapter = "FirstGameplay";
        progress.currentLevel = 3;
        Assert.False(Send(progress));
        Assert.Equal(ErrorCodes.UserDoesNotExist, progress.errorCode);
    }

    [Fact]
    public void CallTheServerNeverAnswersFailsAndReportsASyncError()
    {
        bool syncError = false;
        _messageBus.Subscribe<SyncErrorEvent>(e => syncError = true);
        _settings.url = "http://127.0.0.1:1";
        var register = _callFactory.Create<CallUserRegister>();
        Assert.False(Send(register));
        Assert.Equal(ErrorCodes.NoConnection, register.errorCode);
        Assert.True(syncError);
    }
}
