/*
 * Drives the menu provider's main menu, main bar, shop and popups in a booted game and checks what
 * is visible and what the labels show. Each test gets a fresh boot from the field initializers,
 * and the local player's user model is read to compare resources. Child reads a named child's
 * component, and Localized looks up a UI string for the expected label text.
 */
using System;
using System.Threading;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using zaltanix.ui;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombiesWar.Ui;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zenject;

namespace Zaltanix.Tests.Menus
{
    [Collection("Engine")]
    public class MenuNavigationTests : IDisposable
    {
        private readonly GameBoot _game = new GameBoot();
        /// <summary>
        /// Field initializers run in order, so the player is resolved from the project context that
        /// the boot above has just created.
        /// </summary>
        private readonly ZombiesWarUserModel _player = ProjectContext.Instance.Container.Resolve<ZombiesWarUserModel>("localplayer");

        public void Dispose()
        {
            _game.Dispose();
        }

        private static T Child<T>(Component owner, string field) where T : Component
        {
            // The field is a child object's name under the owner; a missing child makes
            // GetComponent run on null and throw.
            return owner.transform.Find(field).GetComponent<T>();
        }

        private static string Localized(string key) => LocalizationSystem.Localize(key, LocalizationSystem.ECategory.UI);

        [Fact]
        public void MainMenuToTheShopAndBackKeepsTheStackAndTheBarShowsThePlayersResources()
        {
            var provider = ZombiesWarMenuProvider.Instance;
            var main = provider.GetMenuNow<MainMenu>("MainMenu");
            var bar = provider.GetMenuNow<MainBar>("MainBar");
            var shop = provider.GetMenuNow<ShopMenu>("ShopMenu");
            Assert.True(Engine.RunUntil(() => main.isVisible && bar.isVisible, 10));
            Assert.Equal(_player.resources["gold"].Value.ToDotSeparated(), Child<TextMeshProUGUI>(bar, "_goldLabel").text);
            Assert.Equal(_player.resources["gems"].Value.ToDotSeparated(), Child<TextMeshProUGUI>(bar, "_gemsLabel").text);
            Assert.Equal(Localized("MAIN"), Child<TextMeshProUGUI>(bar, "_currentMenuLabel").text);

            // Lives that run out and come back to the same count show that count again, not the countdown.
            var lives = Child<TextMeshProUGUI>(bar, "_livesLabel");
            string count = lives.text;
            int had = _player.resources["lives"].Value;
            // Labels are checked without running frames, so the bar must update as soon as a
            // resource value is set.
            _player.resources["lives"].Value = 0;
            Assert.NotEqual(count, lives.text);
            _player.resources["lives"].Value = had;
            Assert.Equal(count, lives.text);

            Program.Run("press MainBar/_shopButton".Split(' '));

            Assert.True(shop.isVisible && bar.isVisible);
            // The main menu is both marked hidden and deactivated while the shop covers it.
            Assert.False(main.isVisible || main.gameObject.activeSelf);
            Assert.Equal(Localized("SHOP"), Child<TextMeshProUGUI>(bar, "_currentMenuLabel").text);

            Program.Run("press ShopMenu/_closeButton".Split(' '));

            Assert.True(main.isVisible && bar.isVisible);
            Assert.False(shop.isVisible || shop.gameObject.activeSelf);
            Assert.Equal(Localized("MAIN"), Child<TextMeshProUGUI>(bar, "_currentMenuLabel").text);

            // The main menu is the bottom of the stack: going back from it stays there.
            main.GoToLastMainMenu();
            Assert.True(main.isVisible);
            Assert.False(shop.isVisible);
        }

        [Fact]
        public void ShortOfLivesTheBuyResourcesPopupSellsTheMissingOnesForGemsAndThePlayGoesOn()
        {
            int gems = _player.resources["gems"].Value, lives = _player.resources["lives"].Value;
            bool played = false;
            // Asking for two more lives than are held leaves exactly two missing; the callback
            // records that play went on.
            UnityEngine.Object.FindObjectOfType<UserResourcesController>().CheckResource("lives", lives + 2, () => played = true);
            var popup = ZombiesWarMenuProvider.Instance.GetMenuNow<BuyResourcesPopup>("UI_BuyResourcesPopup");

            // The shipped data's premium_per_unit prices a life at 5 gems.
            Assert.True(popup.isVisible);
            Assert.Equal("2", Child<TextMeshProUGUI>(popup, "_amountLabel").text);
            // Two lives at five gems each come to 10.
            Assert.Equal("10", Child<TextMeshProUGUI>(popup, "_priceLabel").text);

            // The click is invoked directly rather than through a press command.
            Child<Button>(popup, "_buyButton").onClick.Invoke();
            // Uses RunUntil's default frame limit.
            Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return played; }));

            Assert.False(popup.isVisible);
            Assert.False(ZombiesWarMenuProvider.Instance.GetMenuNow<LoadingPopup>("UI_LoadingPopup").isVisible);
            Assert.Equal(lives + 2, _player.resources["lives"].Value);
            // Gems fall by the 10 shown on the price label.
            Assert.Equal(gems - 10, _player.resources["gems"].Value);
        }

        [Fact]
        public void HidingAllPopupsLeavesTheLoadingPopupUpUntilItsOwnHide()
        {
            var provider = ZombiesWarMenuProvider.Instance;
            var loading = provider.GetMenuNow<LoadingPopup>("UI_LoadingPopup");
            var confirmation = provider.GetMenuNow<PopupMenu>("UI_ConfirmationPopup");

            provider.ShowLoadingMenu();
            // The order matters: the loading popup comes up first, then the confirmation over it.
            provider.ShowPopup(confirmation);
            provider.HideAllPopups();

            Assert.False(confirmation.isVisible);
            Assert.True(loading.isVisible);
            Assert.Equal(Localized("UI_WAITING_SERVER"), Child<TextMeshProUGUI>(loading, "_descriptionLabel").text);

            // Only after its own hide does the next HideAllPopups leave the loading popup
            // inactive.
            provider.HideLoadingMenu();
            provider.HideAllPopups();

            Assert.False(loading.isVisible || loading.gameObject.activeSelf);
        }
    }
}
