using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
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
    public void AnEventChestIsSentCountedDownAttackedAndTheEventsEndReachesTheServer()
    {
        var user = Start();
        int elo = user.elo.Value;
        string Localized(string key) => LocalizationSystem.Localize(key, LocalizationSystem.ECategory.UI);
        void Press(string path) => Program.Run(("press " + path).Split(' '));

        // A new player holds a zombie event chest: its popup's button sends a truck to it.
        var chest = Resources.FindObjectsOfTypeAll<ChestWidget>().Single(w => w.Model?.template.event_name == "zombie");
        var popup = Resources.FindObjectsOfTypeAll<InfoChestPopup>().Single();
        Press(chest.name + "/_chestButton");
        Assert.Equal(Localized("EXPLORE"), GameBoot.Label(popup, "_basicButtonLabel"));
        Press("InfoChestPopup/_basicButton");

        // The slot counts the truck's way down with the server's clock, and reads ATTACK once it is there.
        GameBoot.Until(() => chest.Model.data.isOpening, 300);
        Assert.Equal(5 - 1, user.FreeTrucks.Value);
        string timeLeft = GameBoot.Label(chest, "_timerLabel");
        GameBoot.Until(() => GameBoot.Label(chest, "_timerLabel") != timeLeft, 3000);
        GameBoot.Until(() => GameBoot.Label(chest, "_readyMarkerLabel") == Localized("ATTACK"), 20000);

        // The popup's button then starts the event's battle.
        Press(chest.name + "/_chestButton");
        Assert.Equal(Localized("ATTACK"), GameBoot.Label(popup, "_basicButtonLabel"));
        Press("InfoChestPopup/_basicButton");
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
