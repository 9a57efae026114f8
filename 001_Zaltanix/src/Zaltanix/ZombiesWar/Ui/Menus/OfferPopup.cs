/*
 * Shows the daily offer and buys it through the in-app system. On each show it takes the first
 * sale id from the local player's sales, looks that id up in the sales warehouse, and fills the
 * offer widget and buy button from the result. A purchase shows the loading menu until the in-app
 * system reports back. It then returns to the last main menu, whatever the result.
 */
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Utils.Localization;
using zaltanix.coreserver.calls.inapp;
using zaltanix.inapp;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// The daily offer: the player's sale, with its in-app price and what it gives, bought through
    /// the store.
    /// </summary>
    public class OfferPopup : ZombiesWarBasicMenu
    {
        [SerializeField] private BigOfferWidget _offerWidget;
        [SerializeField] private BuySaleButtonController _buyButton;
        [SerializeField] private Button _closeButton;
        [SerializeField] private Sprite _offerIcon;

        [Inject] private IWarehouse<ISale> _salesWarehouse;
        /// <summary>
        /// The local player's dynamic model, bound under the id "localplayer". The keys of its
        /// sales are the sale ids looked up below.
        /// </summary>
        [Inject(Id = "localplayer")] private ZombiesWarGameDynamicModel _gameDynamicModel;
        [Inject] private IInAppSystem _inAppSystem;

        private ISale _sale;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);
            _buyButton.RemoveListener(OnBuyButtonClick);
            _buyButton.AddListener(OnBuyButtonClick);
        }

        /// <summary>
        /// Shows the first of the player's sales, the one TaskShowOfferDaily waited for.
        /// </summary>
        protected override void DoShow()
        {
            base.DoShow();
            // The loop reads only the first key the collection yields. With no keys, the body
            // never runs.
            foreach (string saleId in _gameDynamicModel.sales.Keys)
            {
                _sale = _salesWarehouse.Find(saleId);
                break;
            }

            // A missing sale leaves the widget and the buy button as they were.
            if (_sale == null)
            {
                return;
            }

            // The title is the in-app id localized from the UI sheet. The amount shown is the
            // in-app's amount1 field, dot-separated.
            _offerWidget.Init(LocalizationSystem.Localize(_sale.InApp.id, LocalizationSystem.ECategory.UI), _sale.InApp.amount1.ToDotSeparated(), _offerIcon);
            _offerWidget.Play();
            _buyButton.Init(_sale);
        }

        private void OnBuyButtonClick()
        {
            // With no sale found, a click does nothing.
            if (_sale == null)
            {
                return;
            }

            MenuProvider.ShowLoadingMenu();
            // Passes the tag "OFFER" and the completion callback along with the in-app item.
            _inAppSystem.Purchase(_sale.InApp, "OFFER", OnPurchaseFinished);
        }

        private void OnPurchaseFinished(CallInApp call)
        {
            // The call result is not inspected: success or failure, this hides the loading menu
            // and leaves.
            MenuProvider.HideLoadingMenu();
            GoToLastMainMenu();
        }
    }
}
