using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;
using Zaltanix.Game;
using Zaltanix.ZombiesWar.Chests;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.Frameworks.Statistics;
using zaltanix.corebase;
using zaltanix.corebase.user;
using zaltanix.coreserver;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.calls.inapp;
using zaltanix.inapp;
using zaltanix.coreserver.calls.user;
using zaltanix.coreserver.controllers;
using Zenject;
using static EconomyScene;

[Collection("Engine")]
public class ChestTests : IDisposable
{
    private readonly GameServerProcess _server = new GameServerProcess();
    private readonly ZombiesWarUserModel _player = new ZombiesWarUserModel();
    private readonly GameDynamicModel _dynamicModel = new GameDynamicModel();
    private readonly ChestWarehouse _chests = new ChestWarehouse();
    private readonly ZombiesWarChestSystem _chestSystem;
    private readonly DiContainer _container = new DiContainer();
    private ChestModel _chest;

    public ChestTests()
    {
        Engine.Reset();
        var container = _container;
        container.Bind<InGameSystem>().AsSingle();
        BindAccount(container, _server.Url, _player);
        container.Bind<IGameDynamicModel>().WithId("localplayer").FromInstance(_dynamicModel);
        container.Bind<ChestWarehouse>().FromInstance(_chests);
        container.Bind<ZombieWarGameStaticModel>().FromInstance(
            JsonConvert.DeserializeObject<ZombieWarGameStaticModel>(Resources.Load<TextAsset>("GameStaticModel").text));
        container.Bind<StatisticsSystem>().AsSingle();
        var userController = Engine.CreateSceneObject<ZombiesWarUserController>();
        container.Bind<ZombiesWarUserController>().FromInstance(userController);
        container.Inject(userController);
        container.Bind<ZombiesWarChestSystem>().AsSingle();
        _chestSystem = container.Resolve<ZombiesWarChestSystem>();

        // A new player starts with a basic chest (and the event chests); it is registered in the warehouse as the
        // dynamic model's chest refresh does.
        Register(container);
        var staticModel = container.Resolve<ZombieWarGameStaticModel>();
        var data = _dynamicModel.playerChests.Values.Single(c => c.templateId == "BASIC_BOX");
        _chest = new ChestModel();
        _chest.Init(data, staticModel.GetChest(data.templateId));
        _chests.Register(data.id, _chest);
    }

    public void Dispose()
    {
        Engine.Reset();
        _server.Dispose();
    }

    [Fact]
    public void OpeningAChestForGemsGivesItsPrizesToThePlayer()
    {
        TimeSpan left = default(TimeSpan);
        Assert.Equal(10, _chestSystem.GetOpenInstantlyPriceQuantity(_chest, ref left));
        GachaPrizesModel[] prizes = null;

        Wait(done => _chestSystem.OpenInstantly(_chest.Id, "0", p => { prizes = p; done(); }, e => done()));

        Assert.Equal(new[] { "gold:50", "gems:2" }, prizes.Select(p => p.json + ":" + p.value));
        Assert.Equal(1000 + 50, _player.resources["gold"].Value);
        Assert.Equal(50 - 10 + 2, _player.resources["gems"].Value);
        Assert.Null(_chests.Find(_chest.Id));
        Assert.DoesNotContain(_chest.Id, _dynamicModel.playerChests.Keys);
    }

    [Fact]
    public void AShopGachaOfferGivesItsGachasPrizesForGems()
    {
        CallInGame purchase = null;
        var offer = _container.Resolve<ZombieWarGameStaticModel>().GetInGame("chest_1");

        Wait(done => _container.Resolve<InGameSystem>().Purchase(offer, "SHOP", c => { purchase = c; done(); }));

        Assert.Equal(new[] { "gold:50", "gems:2" }, purchase.prizes.Select(p => p.json + ":" + p.value));
        Assert.Equal(50 - 50 + 2, _player.resources["gems"].Value);
    }

    [Fact]
    public void AnUnlockingChestTakesATruckAndDoesNotOpenFreeBeforeItsTime()
    {
        int error = 0;
        Wait(done => _chestSystem.StartOpen(_chest.Id, done, e => done()));
        Wait(done => _chestSystem.FinishOpen(_chest.Id, "0", p => done(), e => { error = e; done(); }));

        Assert.True(_chest.data.isOpening);
        Assert.False(_chestSystem.IsReadyToBeOpened(_chest));
        Assert.Equal(5 - 1, _player.FreeTrucks.Value);
        Assert.Equal(ErrorCodes.ChestNotReady, error);
        Assert.Same(_chest, _chests.Find(_chest.Id));
    }
}
