/*
 * Boots the game against its own server process and plays the daily time-chest quest through from
 * the menu. The quest cannot be claimed before any battle, and three bot battles won by destroying
 * the enemy truck move its goal from 0/3 to 3/3. Claiming it then adds 100 gold. Finally the
 * server's clock is pushed a day ahead over HTTP, and a refresh renews the quest. Models come from
 * the project context's container and stay valid across the menu and battle scenes, so the user,
 * quest and statistics are read directly between scene loads.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.Core.Game.Base.Systems;
using Zaltanix.Frameworks.Statistics;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.User;
using zaltanix.coreserver;
using zaltanix.taskmanager;
using zaltanix.ui;
using Zenject;

[Collection("Engine")]
public class QuestChestTests : IDisposable
{
    /// <summary>
    /// Set at the start of the test; Dispose resets the engine through it and stops its server
    /// process.
    /// </summary>
    private GameBoot _game;

    public void Dispose()
    {
        _game.Dispose();
    }

    [Fact]
    public void ThreeBotBattlesCompleteTheTimeChestsQuestWhichItClaimsForItsReward()
    {
        _game = new GameBoot();
        var project = ProjectContext.Instance.Container;
        var user = project.Resolve<ZombiesWarUserModel>("localplayer");
        // Resolved once before any scene change, so its IsClaimed flag can be polled across both
        // scenes.
        var quest = project.Resolve<QuestsSystem>().FindQuest("PLAY_BATTLES_3-001");
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<MainMenu>().isVisible, 10));
        Assert.Contains("_goalText: 0/3", Program.Run("show TimeChest".Split(' ')));

        // Pressed before its three battles, the chest sends no claim: no loading popup waits on the server.
        Program.Run("press TimeChest".Split(' '));
        // Twenty frames give a claim time to raise its loading popup; the check below then finds
        // neither the popup nor a claim.
        Engine.Run(20);
        Assert.False(Resources.FindObjectsOfTypeAll<LoadingPopup>().Single().isVisible || quest.IsClaimed);

        // Each battle is a bot match (the streak stays under the shipped threshold) that ends as the enemy's truck falls.
        for (int battle = 1; battle <= 3; battle++)
        {
            Program.Run("press MainMenu GoFightNetwork".Split(' '));
            // The one-millisecond sleep in each predicate lets wall-clock time pass between
            // frames, up to 1000 of them.
            Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return SceneManager.GetActiveScene().name == GameScenes.Battle; }, 1000));
            Assert.True(project.Resolve<BattleData>().IsBot);
            var controller = UnityEngine.Object.FindObjectOfType<BattleController>();
            Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return controller.IsPlaying; }, 1000));
            // Damage of float.MaxValue fells the truck in one hit, whatever its health.
            controller.EnemyFaction.MainVehicle.ApplyDamage(null, float.MaxValue, EDamageType.None);
            // Retries the press every frame until Program.Run answers with no text, for at most
            // 600 frames.
            GameBoot.Until(() => Program.Run("press EndBattleMenu/_exitButton".Split(' ')) == "", 600);
            Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return SceneManager.GetActiveScene().name == GameScenes.Menu
                && UnityEngine.Object.FindObjectOfType<MainMenu>().isVisible; }, 600));
            // Each win adds one to the streak, so after battle 2 it must read 2.
            Assert.Equal(battle, user.streak);
        }
        // All three wins are counted in the ARENA_1_WINS statistic, and the chest's 3/3 goal below
        // follows from it.
        Assert.Equal(3, project.Resolve<IStatisticsProvider>().GetProgressValue("ARENA_1_WINS"));
        Assert.Contains("_goalText: 3/3", Program.Run("show TimeChest".Split(' ')));

        // Gold is read just before the claim, so the +100 check covers the quest reward alone.
        int gold = user.resources["gold"].Value;
        Program.Run("press TimeChest".Split(' '));
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return quest.IsClaimed; }, 1000));
        Assert.Equal(gold + 100, user.resources["gold"].Value);

        // The chest counts down to the end of the quest's period, a day; once the server's clock is past it, the
        // countdown's end renews the quest.
        var exit = Resources.FindObjectsOfTypeAll<GachaOpeningMenu>().Single().transform.Find("_exitButton").gameObject;
        // The background is tapped until the press answers with no text and the exit button is
        // active in the hierarchy.
        GameBoot.Until(() => Program.Run("press GachaOpeningMenu/_backgroundButton".Split(' ')) == "" && exit.activeInHierarchy, 300);
        Program.Run("press GachaOpeningMenu/_exitButton".Split(' '));
        // The pattern takes "1d" or "23h", because some seconds of the day have already passed
        // when the label is read.
        Assert.Matches("_countDownLabel: (1d|23h)", Program.Run("show TimeChest".Split(' ')));
        var session = project.Resolve<CoreServerSettings>().session;
        // The session ties the advance to this player's server session, and 86400 seconds is one
        // day. Wait blocks until the post finishes, so the refresh sees the new clock.
        new HttpClient().PostAsync(_game.Server.Url + "/Clock/Advance", new StringContent("{\"session\":\"" + session + "\",\"seconds\":86400}")).Wait();
        Program.Run("press TimeChest Refresh".Split(' '));
        // IsClaimed turning false marks the renewed quest.
        GameBoot.Until(() => !quest.IsClaimed, 1000);
        Assert.Contains("_goalText: 0/3", Program.Run("show TimeChest".Split(' ')));
    }
}
