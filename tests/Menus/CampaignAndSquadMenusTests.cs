using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Chests;
using Zaltanix.ZombiesWar.Systems;
using Zaltanix.ZombiesWar.Ui.Menus;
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
    public void ANewPlayerIsAtLevelOne()
    {
        Assert.Contains("_levelLabel: Lv: <color=#000000>1</color>", Play("show MainBar"));
    }

    [Fact]
    public void TheMapsChapterOpensItsLevelsWithTheChapterReward()
    {
        Play("press ZombiesWarMenuProvider TransitionTo ChapterSelectionMenu");
        Assert.Equal("chapterText: " + string.Format(Language.Get("CHAPTER_TEXT", "UI"), 1), Play("show ChapterSelectionMenu"));

        Play("press CHAPTER_001 OnClickWidget");

        Assert.True(Resources.FindObjectsOfTypeAll<LevelSelectionMenu>().Single().isVisible);
        Assert.Equal(new[] { "1", "2", "3" }, Play("show _levelPool").Split('\n').Where(l => l.StartsWith("_indexLabel")).Select(l => l.Split(' ')[1]));
        Assert.Contains("_rewardAmountLabel: 20", Play("show LevelSelectionMenu"));
    }

    [Fact]
    public void TheSquadMenuSwitchesPresetsAndMovesACardIntoTheSquad()
    {
        Play("press ZombiesWarMenuProvider TransitionTo ChapterSelectionMenu");
        Play("press CHAPTER_001 OnClickWidget");
        Play("press LevelSelectionMenu/_squadButton");
        // The starting squad's water costs: SOLDIER 3, SOLDIER_ELITE 4, ZOMBIE 2, FIREBALL 5.
        Assert.Contains("_waterAverageCost: " + 3.5f.ToDotSeparated("N1"), Play("show SquadMenu"));

        Play("press Squad1");
        Assert.Contains("_waterAverageCost: -", Play("show SquadMenu"));

        // The collection lists the cards out of the squad by level, then rarity: FIREBALL, the epic, first.
        Play("press _cardSlotPool/_button");
        Play("press _contextualEquipButton");
        Play("press SquadSlot_2/_slotButton");
        Play("wait 40");

        var player = ProjectContext.Instance.Container.Resolve<ZombiesWarUserModel>("localplayer");
        Assert.Equal("FIREBALL", player.getSquadMember(1, 2));
        Assert.Contains("_nameLabel: " + LocalizationSystem.Localize("CH_FIREBALL", LocalizationSystem.ECategory.Characters), Play("show _squadSlotPool"));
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
        // The server refuses it too.
        bool? levelledUp = null;
        container.Resolve<ZombiesWarCharacterSystem>().LevelUp("SOLDIER", (call, ok) => levelledUp = ok);
        GameBoot.Until(() => levelledUp.HasValue, 300);
        Assert.Equal((false, 0), (levelledUp.Value, soldier.level));

        // The starting chest's gacha gives 10 fragments of a common card: SOLDIER's, the one common card with a fragment item.
        bool opened = false;
        container.Resolve<ZombiesWarChestSystem>().OpenWithVideo(container.Resolve<ZombiesWarGameDynamicModel>("localplayer").playerChests.Values.Single(c => c.templateId == "BASIC_BOX").id, "0", p => opened = true, e => { });
        GameBoot.Until(() => opened, 300);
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
        var mainPlayer = container.Resolve<ZombiesWarGameDynamicModel>("localplayer").main_player;
        Assert.Equal((1, 6), (mainPlayer.level, mainPlayer.fragments));
        Play("press ZombiesWarMenuProvider TransitionTo Main");
        Assert.Contains("_levelLabel: Lv: <color=#000000>2</color>", Play("show MainBar"));
    }
}
