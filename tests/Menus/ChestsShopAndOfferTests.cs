/*
 * Plays the menu scene's chests, shop and daily offer through named-button presses, checking the
 * player's gold and gems after each step. Boot creates the game, optionally first shaping the
 * server account through the project container, and waits for a given menu to show. Press sends
 * one press command and then runs 20 frames so the UI can react. Reveal taps through a gacha menu
 * and leaves it. The player starts with 1000 gold and 50 gems, and every total below is traced
 * from those numbers.
 */
using System;
using System.Linq;
using System.Threading;
using TMPro;
using UnityEngine;
using Xunit;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.progress;
using zaltanix.coreserver.calls.user;
using zaltanix.kernel;
using zaltanix.taskmanager;
using zaltanix.ui;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Ui.Widgets.Gacha;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zenject;

/// <summary>The menu scene's chests, shop and offers, played from the host's scene as a player touches them.</summary>
[Collection("Engine")]
public class ChestsShopAndOfferTests : IDisposable
{
    /// <summary>
    /// Set by Boot and disposed with its server after each test.
    /// </summary>
    private GameBoot _game;

    public void Dispose()
    {
        _game.Dispose();
    }

    [Fact]
    public void TheBasicBoxOfTheFirstSlotOpensByVideoAndTheGachaRevealsItsPrizesBeforeTheMainMenuComesBack()
    {
        var main = Boot<MainMenu>();
        Press("Chest0/_chestButton");
        var popup = Menu<InfoChestPopup>();
        Assert.Equal(LocalizationSystem.Localize("UI_WATCH_VIDEO", LocalizationSystem.ECategory.UI), GameBoot.Label(popup, "_basicButtonLabel"));

        Press("InfoChestPopup/_basicButton");
        var gacha = Menu<GachaOpeningMenu>();
        // Waits until both prize widgets exist, since prizes appear over several frames.
        GameBoot.Until(() => gacha.GetComponentsInChildren<ResourceGachaPrizeWidget>().Length == 2);
        var prizes = gacha.GetComponentsInChildren<ResourceGachaPrizeWidget>();
        // Expects 50 gold and 2 gems, listed in widget order.
        Assert.Equal(new[] { "gold:50", "gems:2" }, prizes.Select(p => p.Model.ResourceId + ":" + p.Model.AmountDelta));
        // Prizes start face down until the background is tapped.
        Assert.DoesNotContain(prizes, p => p.IsRevealed);
        Reveal(gacha);

        // The popup that opened the gacha menu closed behind it: its exit goes back to the main menu.
        Assert.True(main.isVisible);
        Assert.False(popup.isVisible || gacha.isVisible);
        // 1000 + 50 = 1050 gold and 50 + 2 = 52 gems.
        Assert.Equal((1000 + 50, 50 + 2), GoldAndGems());
        // Opening the chest removes it from the warehouse.
        Assert.DoesNotContain(ProjectContext.Instance.Container.Resolve<ZombiesWarGameDynamicModel>("localplayer").ChestWarehouse, c => c.data.templateId == "BASIC_BOX");
    }

    [Fact]
    public void TheShopSellsGoldAndAChestForGemsRefusesTheNextChestAndGivesAGemsPackOnlyOncePaid()
    {
        Boot<MainMenu>();
        Press("MainBar/_shopButton");
        var shop = Menu<ShopMenu>();
        var gacha = Menu<GachaOpeningMenu>();
        Press("ShopItem0");
        GameBoot.Until(() => gacha.isVisible);
        Reveal(gacha);
        Press("Tab2");
        Press("ChestItem0");
        GameBoot.Until(() => gacha.isVisible);
        Reveal(gacha);
        Assert.True(shop.isVisible);
        // Worked totals: 1000 + 1000 from the gold item + 100 from the chest = 2100 gold, and 50 −
        // 10 − 30 = 10 gems.
        Assert.Equal((1000 + 1000 + 100, 50 - 10 - 30), GoldAndGems());

        Press("ChestItem0");
        var premium = Menu<BuyPremiumPopup>();
        Assert.True(premium.isVisible);
        // The second chest costs 30 gems and 10 are left, so the popup shows the 20 that are
        // missing.
        Assert.Equal((30 - 10).ToString(), GameBoot.Label(premium, "_amountLabel"));
        Press("UI_BuyPremiumPopup/_cancelButton");

        Press("Tab1");
        Press("ShopItem0");
        // With the store refusing payment the gems pack raises no loading popup and leaves both
        // totals at 2100 and 10.
        Assert.False(Menu<LoadingPopup>().isVisible);
        Assert.True(shop.isVisible);
        Assert.Equal((2100, 10), GoldAndGems());

        // The test's own call has the store take payments: the pack then gives its 100 gems.
        BillingStore.AcceptPayments(true);
        // The finally block turns payments off again even when the wait below fails.
        try
        {
            Press("ShopItem0");
            GameBoot.Until(() => GoldAndGems() == (2100, 10 + 100));
        }
        finally
        {
            BillingStore.AcceptPayments(false);
        }
    }

    [Fact]
    public void APlayerPastTheArenaTutorialGetsTheDailyOfferOverTheMainMenuAndItsBuyComesBackUnpaid()
    {
        // The player's server account is past the arena tutorial's sixth step, which the offer waits for.
        var offer = Boot<OfferPopup>(account =>
        {
            // These calls go to the server before the game's own start, through the callback
            // GameBoot gives the project container.
            var register = account.Resolve<CallFactory>().Create<CallUserRegister>();
            register.device = SystemInfo.deviceUniqueIdentifier;
            // Both the success and the failure callback end the wait, so setup goes on whatever
            // the server answers.
            EconomyScene.Wait(done => register.Call(r => done(), r => done()));
            var progress = account.Resolve<CallFactory>().Create<CallProgressSet>();
            progress.chapter = "Arena";
            progress.currentLevel = 6;
            EconomyScene.Wait(done => progress.Call(r => done(), r => done()));
        });
        var main = Menu<MainMenu>();
        Engine.Run(10);
        Assert.True(offer.isVisible);
        Assert.False(main.isVisible);

        // With payments refused, buying closes the offer over the main menu and changes neither
        // gold nor gems.
        Press("OfferPopup/_buyButton");
        Assert.True(main.isVisible);
        Press("OfferButton/_button");
        Assert.True(offer.isVisible);
        Assert.Equal((1000, 50), GoldAndGems());

        // Back in the menu scene, as a battle's exit brings the player, the boot's shown offer does not open again.
        UnityEngine.Object.FindObjectOfType<Kernel>().EnterScene(1, null);
        Engine.Run(2);
        var tasks = UnityEngine.Object.FindObjectOfType<TaskManager>();
        // Re-entering the scene runs the boot again; this waits for it before the offer popup is
        // checked.
        GameBoot.Until(() => tasks.bootCompleted);
        Engine.Run(10);
        Assert.True(Menu<MainMenu>().isVisible);
        Assert.False(Menu<OfferPopup>().isVisible);
    }

    private T Boot<T>(Action<DiContainer> account = null) where T : BasicMenu
    {
        // Passing the account callback through lets GameBoot prepare the server before the first
        // scene starts.
        _game = new GameBoot(account);
        var menu = Menu<T>();
        GameBoot.Until(() => menu.isVisible);
        return menu;
    }

    private static void Press(string target)
    {
        // The twenty frames after each press let animations and menu transitions settle before the
        // next check.
        Program.Run(("press " + target).Split(' '));
        Engine.Run(20);
    }

    /// <summary>Taps the gacha menu until every prize is face up and its exit shows, then leaves.</summary>
    private static void Reveal(GachaOpeningMenu gacha)
    {
        var exit = gacha.transform.Find("_exitButton").gameObject;
        // At most ten taps are made, stopping as soon as the exit button itself is active.
        for (int i = 0; i < 10 && !exit.activeSelf; i++) Press("GachaOpeningMenu/_backgroundButton");
        Press("GachaOpeningMenu/_exitButton");
    }

    private static (int gold, int gems) GoldAndGems()
    {
        var player = ProjectContext.Instance.Container.Resolve<ZombiesWarUserModel>("localplayer");
        return (player.resources["gold"].Value, player.resources["gems"].Value);
    }

    /// <summary>
    /// FindObjectsOfTypeAll also returns inactive objects, so hidden menus are found; Single
    /// requires exactly one instance.
    /// </summary>
    private static T Menu<T>() where T : BasicMenu => UnityEngine.Resources.FindObjectsOfTypeAll<T>().Single();
}
