/*
 * Runs a four-tab shop. Tab 0 lists gold packs and tab 2 lists chests, both bought with gems. Tab
 * 1 lists gem packs bought through the in-app store, and tab 3 holds the next truck and gas.
 * DoInitialize selects the stored tab and calls RefreshShopWidgets, which fills the widgets for
 * that tab from the static model; OnTabSelected swaps the selection and refills them. Each widget
 * hands its entry key back to OnPurchaseSelected, which routes by tab to the in-game or in-app
 * purchase. OnPurchaseFinished then opens the gacha menu with the prizes. _currentTabSelected is
 * read at every stage, and gachaSelected carries the chosen gacha id from purchase to result.
 */
using System.Collections.Generic;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombiesWar.Systems.Gacha;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using zaltanix.corebase;
using zaltanix.coreserver.calls.inapp;
using zaltanix.coreserver.definition.models;
using zaltanix.inapp;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class ShopMenu : ZombiesWarBasicMenu
    {
        /// <summary>
        /// Filled by InjectDependencies rather than field injection.
        /// </summary>
        private ZombiesWarUserController _userController;
        private IGameStaticModel _gameStaticModel;
        private ZombiesWarGameDynamicModel _dynamicModel;
        private UserResourcesController _resourceController;
        
        [Inject] private INativeInAppSystem _nativeInAppSystem;
        [Inject] private IInGameSystem _inGameSystem;
        [Inject] private IInAppSystem _inAppSystem;
        [Inject] private GachaSystem _gachaSystem;

        [SerializeField] private Button _closeButton;

        /// <summary>
        /// Indexed by tab number, so it needs an entry for every tab index passed to OnTabSelected.
        /// </summary>
        [SerializeField] private List<ShopTabButtonWidget> tabWidgets = new List<ShopTabButtonWidget>();
        [SerializeField] private GameObject normalTabBackground;
        [SerializeField] private GameObject chestsTabBackground;
        [SerializeField] private GameObject trucksTabBackground;
        [SerializeField] private GameObject trucksCompleteLabel;
        [SerializeField] private ShopItemWidget trucksItemWidgets;
        [SerializeField] private ShopItemWidget gasItemWidgets;
        [SerializeField] private LocalizedLabel zombieDialogLabel;
        /// <summary>
        /// Tab index 0 to 3. It starts at 0, so the first initialize shows the gold tab;
        /// RefreshShopWidgets, OnPurchaseSelected and OnPurchaseFinished all branch on it.
        /// </summary>
        private int _currentTabSelected = 0;
        /// <summary>
        /// Read once in DoInitialize and clamped per chest into the chest arrays, so a change of
        /// arena after initialize is not seen until DoInitialize runs again.
        /// </summary>
        private int _currentArenaVariant = 0;
        
        /// <summary>
        /// Slots shared by tabs 0 and 1; goldSprites and gemsSprites are indexed by the same slot
        /// number, so they need at least as many sprites as slots that get filled.
        /// </summary>
        [SerializeField] private List<ShopItemWidget> shopItemWidgets = new List<ShopItemWidget>();
        [SerializeField] private List<Sprite> goldSprites = new List<Sprite>();
        [SerializeField] private List<Sprite> gemsSprites = new List<Sprite>();
        
        [SerializeField] private List<Sprite> chestsSprites = new List<Sprite>();
        [SerializeField] private List<ShopItemWidget> chestsItemWidgets = new List<ShopItemWidget>();
        /// <summary>
        /// Set when an in-game purchase is started and read by OnPurchaseFinished to set up the
        /// gacha opening.
        /// </summary>
        private string gachaSelected = string.Empty;

        /// <summary>
        /// Zenject method injection; the dynamic model is resolved from the binding with id
        /// "localplayer".
        /// </summary>
        [Inject]
        public void InjectDependencies(ZombiesWarUserController userController,
            [Inject(Id = "localplayer")]
            ZombiesWarGameDynamicModel dynamicModel,
            IGameStaticModel gameStaticModel, 
            UserResourcesController resourceController)
        {
            _userController = userController;
            _gameStaticModel = gameStaticModel;
            _dynamicModel = dynamicModel;
            _resourceController = resourceController;
        }

        protected override void DoInitialize()
        {
            base.DoInitialize();
            
            // Clearing first keeps a repeated initialize from stacking several close handlers on
            // the button.
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(base.GoToLastMainMenu);

            _currentArenaVariant = _userController.GetCurrentArenaVariant();
            
            // Uses the stored tab, so a tab chosen through SetCurrentTab before initialize is the
            // one highlighted and filled.
            tabWidgets[_currentTabSelected].SetSelected();
            RefreshShopWidgets();

            // The dialog text key is built from the tab index, e.g. tab 2 gives
            // "SHOP_ZOMBIE_DIALOG_2".
            zombieDialogLabel.key = "SHOP_ZOMBIE_DIALOG_" + _currentTabSelected;
            zombieDialogLabel.Localize();
        }

        protected override void DoShow()
        {
            base.DoShow();
        }

        protected override void DoHide()
        {
            base.DoHide();
        }
        
        /// <summary>
        /// Forwards to OnTabSelected, so asking for the tab already shown does nothing.
        /// </summary>
        public void SetCurrentTab(int tabIndex)
        {
            OnTabSelected(tabIndex);
        }

        public void OnTabSelected(int tabIndex)
        {
            // The early exit avoids deselecting and reselecting the same tab widget and refilling
            // an unchanged list.
            if (_currentTabSelected == tabIndex)
            {
                return;
            }

            zombieDialogLabel.key = "SHOP_ZOMBIE_DIALOG_" + tabIndex;
            zombieDialogLabel.Localize();
            
            // The old tab is deselected before the index is overwritten, since the index is what
            // locates it.
            tabWidgets[_currentTabSelected].SetDeselected();
            tabWidgets[tabIndex].SetSelected();
            _currentTabSelected = tabIndex;
            RefreshShopWidgets();
        }

        /// <summary>
        /// Hides every shared shop slot and then fills only the branch for the current tab. The
        /// chest, truck and gas widgets are not hidden by this loop; only the three backgrounds are
        /// switched.
        /// </summary>
        private void RefreshShopWidgets()
        {
            for (int i = 0; i < shopItemWidgets.Count; i++)
            {
                shopItemWidgets[i].gameObject.SetActive(false);
            }

            if (_currentTabSelected == 0)
            {
                normalTabBackground.SetActive(true);
                chestsTabBackground.SetActive(false);
                trucksTabBackground.SetActive(false);

                // itemIndex counts only matching entries, so slots fill without gaps: for entries
                // chest_a, gold_1, gold_2, gold_1 goes to slot 0 and gold_2 to slot 1.
                int itemIndex = 0;
                foreach (string inGameEntry in _gameStaticModel.InGames)
                {
                    if (itemIndex >= shopItemWidgets.Count)
                    {
                        break;
                    }

                    InGameStaticModel staticModel = _gameStaticModel.GetInGame(inGameEntry);

                    // Substring test, so any in-game id containing "gold" is listed here.
                    if (staticModel.id.Contains("gold"))
                    {
                        shopItemWidgets[itemIndex].SetEntry(inGameEntry, OnPurchaseSelected);
                        shopItemWidgets[itemIndex].SetName("GOLD_PACK_" + itemIndex);
                        shopItemWidgets[itemIndex].SetAmount(staticModel.amount_result);
                        shopItemWidgets[itemIndex].SetPrice(staticModel.amount.ToString(), true);
                        shopItemWidgets[itemIndex].SetSprite(goldSprites[itemIndex]);
                        shopItemWidgets[itemIndex].SetBox(false, string.Empty);

                        // The badge depends on slot position, not on the entry: slot 2 is marked
                        // popular, slot 5 best offer, the rest normal.
                        if (itemIndex == 2)
                        {
                            shopItemWidgets[itemIndex].SetPopular();
                        }
                        else if (itemIndex == 5)
                        {
                            shopItemWidgets[itemIndex].SetBestOffer();
                        }
                        else
                        {
                            shopItemWidgets[itemIndex].SetNormal();
                        }

                        shopItemWidgets[itemIndex].gameObject.SetActive(true);
                        itemIndex++;
                    }
                }
            }

            // The gem tab reuses the normal background and the same slot list as the gold tab.
            if (_currentTabSelected == 1)
            {
                normalTabBackground.SetActive(true);
                chestsTabBackground.SetActive(false);
                trucksTabBackground.SetActive(false);

                int itemIndex = 0;
                foreach (string gemsEntry in _gameStaticModel.InApps)
                {
                    if (itemIndex >= shopItemWidgets.Count)
                    {
                        break;
                    }

                    InAppStaticModel staticModel = _gameStaticModel.GetInApp(gemsEntry);

                    if (staticModel.id.Contains("gems"))
                    {
                        shopItemWidgets[itemIndex].SetEntry(gemsEntry, OnPurchaseSelected);
                        // The store price is used only once native products are loaded and know
                        // this sku; otherwise the static pseudoprice is shown followed by "$".
                        if (_nativeInAppSystem.areNativeInAppsLoaded && _nativeInAppSystem.nativeInApps.ContainsKey(staticModel.sku))
                        {
                            NativeInApp nativeInAppInformation = _nativeInAppSystem.nativeInApps[staticModel.sku];
                            
                            if (string.IsNullOrEmpty(nativeInAppInformation.currencySymbol))
                            {
                                shopItemWidgets[itemIndex].SetPrice(nativeInAppInformation.price);
                            }
                            else
                            {
                                // Formats as the currency symbol, a space, then priceValue;
                                // without a symbol the store's price field is shown as given.
                                shopItemWidgets[itemIndex].SetPrice(nativeInAppInformation.currencySymbol + " " + nativeInAppInformation.priceValue);
                            }
                        }
                        else
                        {
                            shopItemWidgets[itemIndex].SetPrice(staticModel.pseudoprice + "$");
                        }
                        shopItemWidgets[itemIndex].SetName("GEMS_PACK_" + itemIndex);
                        shopItemWidgets[itemIndex].SetAmount(staticModel.amount1);
                        shopItemWidgets[itemIndex].SetBox(false, string.Empty);
                        shopItemWidgets[itemIndex].SetSprite(gemsSprites[itemIndex]);

                        // Gem packs put the best offer badge on slot 4, while gold packs put it on
                        // slot 5.
                        if (itemIndex == 2)
                        {
                            shopItemWidgets[itemIndex].SetPopular();
                        }
                        else if (itemIndex == 4)
                        {
                            shopItemWidgets[itemIndex].SetBestOffer();
                        }
                        else
                        {
                            shopItemWidgets[itemIndex].SetNormal();
                        }

                        shopItemWidgets[itemIndex].gameObject.SetActive(true);
                        itemIndex++;
                    }
                }
            }

            if (_currentTabSelected == 2)
            {
                normalTabBackground.SetActive(false);
                chestsTabBackground.SetActive(true);
                trucksTabBackground.SetActive(false);

                int itemIndex = 0;
                foreach (string inGameEntry in _gameStaticModel.InGames)
                {
                    if (itemIndex >= chestsItemWidgets.Count)
                    {
                        break;
                    }

                    // The cast runs on every in-game entry before the id test, so each entry in
                    // InGames must be a ZombieWarIngameStaticModel when this tab is shown.
                    ZombieWarIngameStaticModel staticModel = (ZombieWarIngameStaticModel) _gameStaticModel.GetInGame(inGameEntry);

                    if (staticModel.id.Contains("chest"))
                    {
                        // Keeps the arena variant inside the chest's per-variant arrays, e.g.
                        // variant 3 with two gold amounts gives index 1. The same index reads
                        // shop_chest_cards, so that array must be at least as long as
                        // gold_amounts.
                        int finalVariant = Mathf.Clamp(_currentArenaVariant, 0, staticModel.gold_amounts.Length - 1);
                        
                        chestsItemWidgets[itemIndex].SetEntry(inGameEntry, OnPurchaseSelected);
                        chestsItemWidgets[itemIndex].SetName("SHOP_CHEST_" + itemIndex);
                        chestsItemWidgets[itemIndex].SetAmount(staticModel.gold_amounts[finalVariant]);
                        chestsItemWidgets[itemIndex].SetPrice(staticModel.amount.ToString(), true);
                        chestsItemWidgets[itemIndex].SetSprite(chestsSprites[itemIndex]);
                        chestsItemWidgets[itemIndex].SetNormal();
                        chestsItemWidgets[itemIndex].SetBox(true, staticModel.shop_chest_cards[finalVariant]);
                        chestsItemWidgets[itemIndex].gameObject.SetActive(true);
                        
                        itemIndex++;
                    }
                }
            }
            
            if (_currentTabSelected == 3)
            {
                normalTabBackground.SetActive(false);
                chestsTabBackground.SetActive(false);
                trucksTabBackground.SetActive(true);

                bool found = false;
                
                // Runs over all entries with no slot limit; if several entries match, the last one
                // seen fills the widget.
                foreach (string ingameEntry in _gameStaticModel.InGames)
                {
                    ZombieWarIngameStaticModel staticModel = (ZombieWarIngameStaticModel) _gameStaticModel.GetInGame(ingameEntry);
                    
                    // Offers the truck entry whose id contains the current truck count, e.g.
                    // owning 2 trucks matches an id containing "trucks_2".
                    if (staticModel.id.Contains("trucks_" + _userController.GetResourceAmount("trucks")))
                    {
                        trucksItemWidgets.SetEntry(ingameEntry, OnPurchaseSelected);
                        trucksItemWidgets.SetPrice(staticModel.amount.ToString(), true);
                        trucksItemWidgets.SetName("TRUCK_SHOP_TITLE");
                        trucksItemWidgets.gameObject.SetActive(true);
                        found = true;
                    }

                    if (staticModel.id.Contains("gasIngame"))
                    {
                        gasItemWidgets.SetEntry(ingameEntry, OnPurchaseSelected);
                        gasItemWidgets.SetPrice(staticModel.amount.ToString(), true);
                        gasItemWidgets.SetName("GAS_SHOP_TITLE");
                        gasItemWidgets.gameObject.SetActive(true);
                    }
                }

                // With no entry for the current truck count, the truck offer is hidden and the
                // completion label is shown instead.
                if (!found)
                {
                    trucksItemWidgets.gameObject.SetActive(false);
                    trucksCompleteLabel.SetActive(true);
                }
                else
                {
                    trucksItemWidgets.gameObject.SetActive(true);
                    trucksCompleteLabel.SetActive(false);
                }
            }
        }
        
        /// <summary>
        /// Called by a shop widget with its entry key, and routes the purchase by the tab that is
        /// currently shown.
        /// </summary>
        private void OnPurchaseSelected(string entry)
        {
            // Only chest purchases hide the main bar before buying.
            if (_currentTabSelected == 2 )
            {
                MenuProvider.HideMainBar();
            }

            // Tabs 0, 2 and 3 list in-game items, which are paid with gems at the item's amount.
            if (_currentTabSelected == 0 || _currentTabSelected == 2 || _currentTabSelected == 3)
            {
                InGameStaticModel inApp = _gameStaticModel.GetInGame(entry);
				// The loading menu, the purchase and the gacha selection happen only inside the
				// callback given to CheckResource.
				_resourceController.CheckResource(
					"gems",
					inApp.amount,
					() =>
					{
						MenuProvider.ShowLoadingMenu("UI_WAITING_SERVER");

						_inGameSystem.Purchase(inApp, "SHOP", this.OnPurchaseFinished);
						gachaSelected = inApp.gacha;
					});
            }
            
            // Gem packs go through the in-app system with no resource check, and the loading menu
            // is shown before the lookup.
            if (_currentTabSelected == 1)
            {
                MenuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
                InAppStaticModel inApp = _gameStaticModel.GetInApp(entry);
				_inAppSystem.Purchase(inApp, "SHOP", this.OnPurchaseInappFinished);
            }
        }

        /// <summary>
        /// Opens the gacha opening menu when the result carries prizes, converting them from the
        /// legacy format first.
        /// </summary>
        private void OnPurchaseFinished(CallInGame result)
        {
            if (result.prizes != null && result.prizes.Length > 0)
            {
                GachaOpeningMenu openingMenu = MenuProvider.GetMenuAssociatedWithType(ZombiesWarMenuProvider.MenuType.Gacha) as GachaOpeningMenu;
                // Returning here also skips the truck refresh and HideLoadingMenu below, so the
                // loading menu stays up.
                if (openingMenu == null)
                {
                    return;
                }
                // The gacha id copied from the purchased item may be null, and the opening menu is
                // given an empty string instead.
                if (this.gachaSelected == null)
                {
                    this.gachaSelected = string.Empty;
                }
				openingMenu.SetupGacha(
					"PURCHASE_INGAME_",
					_gachaSystem.ConvertFromLegacy(result.prizes),
					this.gachaSelected,
					"SHOP_MENU");
                MenuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.Gacha);
            }
            // On the truck tab the entries are matched again against the current truck count, so
            // the next truck can be offered.
            if (_currentTabSelected == 3)
            {
                RefreshShopWidgets();
            }
            MenuProvider.HideLoadingMenu();
        }
        
        /// <summary>
        /// In-app results only close the loading menu; the gem list is not refilled.
        /// </summary>
        private void OnPurchaseInappFinished(CallInApp call)
        {
            MenuProvider.HideLoadingMenu();
        }
    }
}
