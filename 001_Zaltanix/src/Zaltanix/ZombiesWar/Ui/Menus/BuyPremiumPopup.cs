/*
 * A popup that shows a missing premium amount and either sends the player to the shop or cancels.
 * Its owner sets the amount and, if it wants one, a cancel action before the popup shows. Both
 * buttons hide the popup through the menu provider first. Only cancel runs the callback; the shop
 * path does not.
 */
using System;
using zaltanix.ui;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// Tells the player how much of the premium resource is missing and offers the shop's
    /// premium tab to buy it.
    /// </summary>
    public class BuyPremiumPopup : PopupMenu
    {
        /// <summary>
        /// The index of the premium tab in the shop menu, passed to SetCurrentTab.
        /// </summary>
        private const int PremiumShopTab = 1;

        [SerializeField] private TextMeshProUGUI _amountLabel;
        [SerializeField] private Button _goToShopButton, _cancelButton;

        private Action _onCancel;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            // Listeners are cleared before they are added, so repeated initialization leaves one
            // handler per button.
            _goToShopButton.onClick.RemoveAllListeners();
            _goToShopButton.onClick.AddListener(OnGoToShopButtonClick);
            _cancelButton.onClick.RemoveAllListeners();
            _cancelButton.onClick.AddListener(OnCloseButtonClick);
        }

        public void SetResources(string premiumResourceId, int amount)
        {
            _amountLabel.text = amount.ToDotSeparated();
        }

        public void SetCancelCallback(Action onCancel)
        {
            _onCancel = onCancel;
        }

        public override void OnCloseButtonClick()
        {
            ZombiesWarMenuProvider.Instance.HidePopup(this);
            // With no callback set, cancelling only closes the popup.
            if (_onCancel != null)
            {
                _onCancel();
            }
        }

        private void OnGoToShopButtonClick()
        {
            ZombiesWarMenuProvider.Instance.HidePopup(this);
            // TransitionTo returns the opened menu. The cast lets the tab be set after the
            // transition.
            ShopMenu shop = (ShopMenu)ZombiesWarMenuProvider.Instance.TransitionTo(ZombiesWarMenuProvider.MenuType.ShopMenu);
            shop.SetCurrentTab(PremiumShopTab);
        }
    }
}
