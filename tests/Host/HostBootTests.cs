using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Ui.Menus;
using zaltanix.coreserver;
using zaltanix.taskmanager;
using Zenject;

[Collection("Engine")]
public class HostBootTests : IDisposable
{
    private readonly GameServerProcess _server = new GameServerProcess();

    public void Dispose()
    {
        Engine.Reset();
        _server.Dispose();
    }

    [Fact]
    public void TheFirstSceneBootsThroughSignInRegisterAndWarehousesIntoTheMenu()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();

        GameScenes.Start(_server.Url);
        var tasks = UnityEngine.Object.FindObjectOfType<TaskManager>();
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return tasks.bootCompleted; }, 3000));

        Assert.Equal(GameScenes.Menu, SceneManager.GetActiveScene().name);
        var container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        Assert.False(container.Resolve<IAuthenticationSystem>().IsAuthenticated());
        Assert.NotEmpty(container.Resolve<CoreServerSettings>().session);
        var player = container.Resolve<ZombiesWarGameDynamicModel>("localplayer");
        Assert.NotNull(player.ChestWarehouse.Find(player.playerChests.Keys.Single()));

        // The menu opens on the main menu; its battle button starts the matchmaking FSM, which takes a new player
        // (no streak) to a bot and enters the battle scene as the match's creator.
        var mainMenu = UnityEngine.Object.FindObjectOfType<MainMenu>();
        Assert.True(Engine.RunUntil(() => mainMenu.isVisible, 10));
        mainMenu.GoFightNetwork();
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == GameScenes.Battle, 300));
        var battle = ProjectContext.Instance.Container.Resolve<BattleData>();
        Assert.True(battle.IsBot);
        Assert.Equal(0, battle.MySide);

        // The player's models are the project's, filled once by the menu's boot: the battle controller initializes
        // on them and the level's INIT creates both factions.
        var controller = UnityEngine.Object.FindObjectOfType<BattleController>();
        Assert.True(Engine.RunUntil(() => controller.IsReady, 60));
    }
}
