/*
 * A popup offering to buy a missing resource amount for a premium price. The caller fills the
 * labels with SetResources and SetPrice and supplies the buy and cancel actions; the popup itself
 * buys nothing. Either button hides the popup before running its callback. A callback that opens
 * another popup therefore runs after this one is gone.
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
    /// Offers the missing amount of a resource for its price in the premium resource.
    /// </summary>
    public class BuyResourcesPopup : PopupMenu
    {
        [SerializeField] private TextMeshProUGUI _amountLabel, _priceLabel;
        [SerializeField] private Button _buyButton, _cancelButton;

        private Action _onBuy;
        private Action _onCancel;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            // Listeners are cleared before they are added, so initializing twice does not run a
            // handler twice per click.
            _buyButton.onClick.RemoveAllListeners();
            _buyButton.onClick.AddListener(OnBuyButtonClick);
            _cancelButton.onClick.RemoveAllListeners();
            _cancelButton.onClick.AddListener(OnCloseButtonClick);
        }

        public void SetResources(string resourceId, int amount)
        {
            _amountLabel.text = amount.ToDotSeparated();
        }

        public void SetPrice(string premiumResourceId, int price)
        {
            _priceLabel.text = price.ToDotSeparated();
        }

        public void SetBuyCallback(Action onBuy)
        {
            _onBuy = onBuy;
        }

        public void SetCancelCallback(Action onCancel)
        {
            _onCancel = onCancel;
        }

        /// <summary>
        /// This is also the cancel button's handler. It hides the popup and then runs the cancel
        /// callback, if one is set.
        /// </summary>
        public override void OnCloseButtonClick()
        {
            ZombiesWarMenuProvider.Instance.HidePopup(this);
            if (_onCancel != null)
            {
                _onCancel();
            }
        }

        /// <summary>
        /// The purchase itself is the owner's job, done in _onBuy. With no callback set, the button
        /// only closes the popup.
        /// </summary>
        private void OnBuyButtonClick()
        {
            ZombiesWarMenuProvider.Instance.HidePopup(this);
            if (_onBuy != null)
            {
                _onBuy();
            }
        }
    }
}
