using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zaltanix.ZombiesWar.Chests;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using ZombiesWar.Systems;
using Zenject;

[Collection("Engine")]
public class CampaignTests : IDisposable
{
    private GameBoot _game;

    public void Dispose()
    {
        _game.Dispose();
    }

    /// <summary>A new player's game, one seed for the hand's and the waves' draws.</summary>
    private ZombiesWarUserModel Start()
    {
        UnityEngine.Random.InitState(1);
        _game = new GameBoot();
        return ProjectContext.Instance.Container.Resolve<ZombiesWarUserModel>("localplayer");
    }

    [Fact]
    public void TheChaptersHordeLevelSendsItsWavesAndAWinUnlocksTheNextLevelWithTheLevelsRewards()
    {
        var user = Start();
        var chapters = ProjectContext.Instance.Container.Resolve<ChaptersSystem>();
        int gold = user.resources["gold"].Value, lives = user.resources["lives"].Value;

        // The chapter's first level is a horde: its spawn areas send their waves of zombies at the player's truck.
        Program.Run("press ZombiesWarMenuProvider TransitionTo ChapterSelectionMenu".Split(' '));
        Program.Run("press CHAPTER_001".Split(' '));
        Program.Run("press LevelSelectionMenu/_playButton".Split(' '));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == GameScenes.Battle, 300));
        var battle = ProjectContext.Instance.Container.Resolve<BattleData>();
        Assert.Equal(EGameMode.SurviveHorde, battle.GameMode);
        var controller = UnityEngine.Object.FindObjectOfType<BattleController>();
        Assert.True(Engine.RunUntil(() => controller.Characters.Any(c => c.Model.TemplateId == "HORDE_MODE_ZOMBIE"), 300));

        // The player holds the waves off with the hand's cards until they stop; the level's time then runs out with no
        // zombie standing, a win.
        for (int frame = 0; controller.ElapsedTime < 50; frame++)
        {
            if (frame % 45 == 0) Program.Run(("drag Card" + frame / 45 % 3 + "/_draggableWidget 340 960").Split(' '));
            Engine.Step();
        }
        var endMenu = Resources.FindObjectsOfTypeAll<EndBattleMenu>().Single();
        Assert.True(Engine.RunUntil(() => { if (battle.BattleFinished) Thread.Sleep(1); return endMenu.isVisible; }, 30 * 90));
        Assert.Equal(BattleData.ResultType.Win, battle.Result);

        // The end call gives the level's gold and, the first time, its first-time reward (gold too), which the end menu
        // shows; the next level is unlocked.
        Assert.Equal(LocalizationSystem.Localize("VICTORY", LocalizationSystem.ECategory.UI), GameBoot.Label(endMenu, "_localResultLabel"));
        Assert.Equal("20", GameBoot.Label(endMenu, "goldLabel"));
        Assert.Equal("50", GameBoot.Label(endMenu, "additionalRewardLabel"));
        Assert.Equal(gold + 20 + 50, user.resources["gold"].Value);
        Assert.Equal(lives - 1, user.resources["lives"].Value);
        Assert.True(chapters.HasCompletedPreviousLevels("CHAPTER_001", 1));
        Assert.False(chapters.HasCompletedPreviousLevels("CHAPTER_001", 2));
    }

    [Fact]
    public void AnEventChestOnceReachedStartsItsHordeFromItsFightButtonAndTheEventsEndReachesTheServer()
    {
        var user = Start();
        int elo = user.elo.Value;

        // A new player holds a zombie event chest: a truck sent to it unlocks it (its time to open is 0, so its popup
        // shows no button that sends one: the chest system sends it), and once there the popup's button reads ATTACK
        // and starts the event's battle.
        var chest = Resources.FindObjectsOfTypeAll<ChestWidget>().Single(w => w.Model?.template.event_name == "zombie");
        var slot = chest.name;
        ProjectContext.Instance.Container.Resolve<ZombiesWarChestSystem>().StartOpen(chest.Model.Id, () => { }, e => { });
        Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return chest.Model.data.isOpening; }, 300));
        Program.Run(("press " + slot + "/_chestButton").Split(' '));
        Assert.Equal(LocalizationSystem.Localize("ATTACK", LocalizationSystem.ECategory.UI), GameBoot.Label(
            Resources.FindObjectsOfTypeAll<InfoChestPopup>().Single(), "_basicButtonLabel"));
        Program.Run("press InfoChestPopup/_basicButton".Split(' '));
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == GameScenes.Battle, 300));
        var battle = ProjectContext.Instance.Container.Resolve<BattleData>();
        Assert.True(battle.IsMapEvent);
        Assert.Equal(EGameMode.SurviveHorde, battle.GameMode);

        // Left alone, the player's truck falls to the horde; the event's end call answers with the rating's change.
        var endMenu = Resources.FindObjectsOfTypeAll<EndBattleMenu>().Single();
        Assert.True(Engine.RunUntil(() => { if (battle.BattleFinished) Thread.Sleep(1); return endMenu.isVisible; }, 30 * 60));
        Assert.Equal(BattleData.ResultType.Lose, battle.Result);
        Assert.True(user.elo.Value < elo);
    }
}
