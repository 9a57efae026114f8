using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Core.Game.Authentication;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using zaltanix.coreserver;
using zaltanix.taskmanager;
using Zenject;

[Collection("Engine")]
public class HostBootTests : IDisposable
{
    private GameBoot _game;

    public void Dispose()
    {
        _game.Dispose();
    }

    [Fact]
    public void TheGameBootsIntoTheMenuAndAnArenaMatchAgainstTheBotPlaysBackToTheMainBar()
    {
        // One seed for the deck's and the bot's draws.
        UnityEngine.Random.InitState(1);
        _game = new GameBoot();

        // On the first run the sign-in is tried once and answers not signed in; the boot goes on.
        Assert.Equal(GameScenes.Menu, SceneManager.GetActiveScene().name);
        var container = UnityEngine.Object.FindObjectOfType<SceneContext>().Container;
        Assert.True(PlayerPrefsX.GetBool("HasTriedAuthentication", false));
        Assert.IsType<EditorAuthenticationSystem>(container.Resolve<IAuthenticationSystem>());
        Assert.False(container.Resolve<IAuthenticationSystem>().IsAuthenticated());
        Assert.NotEmpty(container.Resolve<CoreServerSettings>().session);
        var player = container.Resolve<ZombiesWarGameDynamicModel>("localplayer");
        Assert.All(player.playerChests.Keys, id => Assert.NotNull(player.ChestWarehouse.Find(id)));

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

        // Each side's spawn area starts at the front of its own truck and reaches toward the other.
        foreach (var (faction, area, toward) in new[] { (controller.PlayerFaction, controller.Areas.PlayerArea, 1f), (controller.EnemyFaction, controller.Areas.EnemyArea, -1f) })
        {
            var truck = faction.MainVehicle;
            Assert.Equal(truck.View.Body.position.x + toward * truck.Model.ColliderWidth / 2f, area.Plane.transform.position.x - toward * area.Plane.Width / 2f, 2);
        }

        // The player drags the hand's first unit card onto their side of the field, as a finger would: it pays its water
        // and its unit joins the battle.
        // The hand is dealt, and its slots open once the last card is in.
        Assert.True(Engine.RunUntil(() => controller.Deck.CardsInHand.Count(card => card != null) == 3, 150));
        Engine.Run(60);
        int unit = controller.Deck.CardsInHand.ToList().FindIndex(card => card.Type == Zaltanix.ZombiesWar.Model.ECardType.Character);
        Program.Run(("drag Card" + unit + "/_draggableWidget 340 960").Split(' '));
        Assert.True(Engine.RunUntil(() => controller.Characters.Any(c => c.Model.Faction == controller.PlayerFaction
            && c.Model.Template.Type == Zaltanix.ZombiesWar.Model.ECardType.Character), 30));

        // The bot plays until a truck falls or the arena's time runs out; the end menu shows the result, and its exit
        // takes the player back to the menu scene, whose main bar shows the gold the server's end call gave.
        var user = ProjectContext.Instance.Container.Resolve<ZombiesWarUserModel>("localplayer");
        int gold = user.resources["gold"].Value;
        var endMenu = Resources.FindObjectsOfTypeAll<EndBattleMenu>().Single();
        Assert.True(Engine.RunUntil(() => { if (battle.BattleFinished) Thread.Sleep(1); return endMenu.isVisible; }, 30 * 300));
        var results = new Dictionary<BattleData.ResultType, (string label, int gold)>
        {
            [BattleData.ResultType.Win] = ("VICTORY", 100), [BattleData.ResultType.Draw] = ("DRAW", 25), [BattleData.ResultType.Lose] = ("DEFEAT", 0)
        };
        Assert.Equal(LocalizationSystem.Localize(results[battle.Result].label, LocalizationSystem.ECategory.UI), GameBoot.Label(endMenu, "_localResultLabel"));
        endMenu.OnExitButtonClick();
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return SceneManager.GetActiveScene().name == GameScenes.Menu; }, 300));
        var mainBar = UnityEngine.Object.FindObjectOfType<MainBar>();
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return mainBar.isVisible; }, 300));
        Assert.Equal((gold + results[battle.Result].gold).ToDotSeparated(), GameBoot.Label(mainBar, "_goldLabel"));
    }
}
