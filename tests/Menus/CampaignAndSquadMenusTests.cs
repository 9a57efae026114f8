using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Chests;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zenject;

/// <summary>The campaign map, level selection, squad and card menus of the host's menu scene, played as a player would.</summary>
[Collection("Engine")]
public class CampaignAndSquadMenusTests : IDisposable
{
    private readonly GameBoot _game = new GameBoot();

    public CampaignAndSquadMenusTests()
    {
        Engine.Run(2);
    }

    public void Dispose()
    {
        _game.Dispose();
    }

    private static string Play(string line) => Program.Run(line.Split(' '));

    [Fact]
    public void TheMapsChapterOpensItsLevelsWithTheChapterReward()
    {
        Play("press ZombiesWarMenuProvider TransitionTo ChapterSelectionMenu");
        Assert.Equal("chapterText: " + string.Format(Language.Get("CHAPTER_TEXT", "UI"), 1), Play("show ChapterSelectionMenu"));

        Play("press CHAPTER_001");

        Assert.True(Resources.FindObjectsOfTypeAll<LevelSelectionMenu>().Single().isVisible);
        Assert.Equal(new[] { "1", "2", "3" }, Play("show _levelPool").Split('\n').Where(l => l.StartsWith("_indexLabel")).Select(l => l.Split(' ')[1]));
        Assert.Contains("_rewardAmountLabel: 20", Play("show LevelSelectionMenu"));
    }

    [Fact]
    public void ACardMovedIntoAnotherPresetIsDealtInThatPresetsBattle()
    {
        Play("press ZombiesWarMenuProvider TransitionTo ChapterSelectionMenu");
        Play("press CHAPTER_001");
        Play("press LevelSelectionMenu/_squadButton");

        // Every preset starts as the first: SOLDIER 3, SOLDIER_ELITE 4, ZOMBIE 2, FIREBALL 5.
        Play("press Squad1");
        Assert.Contains("_waterAverageCost: " + 3.5f.ToDotSeparated("N1"), Play("show SquadMenu"));

        // The collection holds the card out of the squad, ZOMBIE_ELITE, which takes ZOMBIE's slot.
        Play("press _cardSlotPool/_button");
        Play("press _contextualEquipButton");
        Play("press SquadSlot_2/_slotButton");
        Play("wait 40");

        // The preset is saved as the menu closes, and the chapter's level deals its cards.
        Play("press SquadMenu/_closeButton");
        Play("press LevelSelectionMenu/_playButton");
        var player = ProjectContext.Instance.Container.Resolve<ZombiesWarUserModel>("localplayer");
        Assert.Equal(new[] { "SOLDIER", "SOLDIER_ELITE", "ZOMBIE_ELITE", "FIREBALL" }, player.CurrentSquad);
        GameBoot.Until(() => UnityEngine.Object.FindObjectOfType<BattleController>()?.IsReady == true, 300);
        // The whole deck dealt: the three hand cards and the next card shown.
        GameBoot.Until(() => UnityEngine.Object.FindObjectsOfType<CardWidget>().Length == 4, 150);
        Assert.Equal(player.CurrentSquad.OrderBy(id => id), UnityEngine.Object.FindObjectsOfType<CardWidget>().Select(card => card.CardName).OrderBy(id => id));
    }

    [Fact]
    public void ACardLevelsUpOnlyOnceAChestHasGivenItsFragments()
    {
        Play("press ZombiesWarMenuProvider TransitionTo SquadMenu");
        Play("press SquadSlot_0/_slotButton");
        Play("press _contextualInfoButton");
        // SOLDIER's health and damage at level 0.
        Assert.Contains("currentValueText: 100\n", Play("show CharacterInfoMenu"));
        Assert.Contains("currentValueText: 10\n", Play("show CharacterInfoMenu"));

        var container = ProjectContext.Instance.Container;
        var soldier = container.Resolve<ZombiesWarGameDynamicModel>("localplayer").GetCharacter("SOLDIER");
        Play("press CharacterInfoMenu/_improveButton");
        Assert.False(Resources.FindObjectsOfTypeAll<LevelUpPopup>().Single().isVisible);

        // The starting chest's gacha gives 10 fragments of a common card: SOLDIER's, the one common card with a fragment item.
        bool opened = false;
        container.Resolve<ZombiesWarChestSystem>().OpenWithVideo(container.Resolve<ZombiesWarGameDynamicModel>("localplayer").playerChests.Values.Single(c => c.templateId == "BASIC_BOX").id, "0", p => opened = true, e => { });
        GameBoot.Until(() => opened, 300);
        // The open menu's improve button stays not interactable: the card is opened again, from its improve button now.
        Play("press CharacterInfoMenu/_closeButton");
        Play("press SquadSlot_0/_slotButton");
        Play("press _contextualImproveButton");
        int gold = container.Resolve<ZombiesWarUserModel>("localplayer").resources["gold"].Value;

        Play("press CharacterInfoMenu/_improveButton");
        var popup = Resources.FindObjectsOfTypeAll<LevelUpPopup>().Single();
        GameBoot.Until(() => popup.isVisible, 300);
        Play("wait 100");

        Assert.Equal((1, 0), (soldier.level, soldier.fragments));
        Assert.Equal(gold - 100, container.Resolve<ZombiesWarUserModel>("localplayer").resources["gold"].Value);
        // The popup counts SOLDIER's health up to level 1's.
        Assert.Contains("currentValueText: 120\n", Play("show LevelUpPopup"));

        // The level reached gives the main player SOLDIER's xp_reward (6), past MAIN_PLAYER's next level's 5.
        Play("press ZombiesWarMenuProvider TransitionTo Main");
        Assert.Contains("_levelLabel: Lv: <color=#000000>2</color>", Play("show MainBar"));
    }
}
