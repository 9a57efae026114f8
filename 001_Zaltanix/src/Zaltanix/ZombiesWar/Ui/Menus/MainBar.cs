/*
 * Drives the top bar that shows the player's gold, gems, free and maximum trucks, lives and the
 * current menu title, and sends its buttons to shop tabs or the options menu. DoInitialize rewires
 * the buttons and subscribes to the user controller's value streams. Each callback updates a
 * cached count and its label, then queues a layout rebuild of the resources panel. Gains in gold
 * or gems are held as pending values and revealed by ShowParticles, which flies coin, gem or XP
 * particles and writes the label when they land. ShowParticles runs half a second after DoShow, or
 * at once while the shop (or, for gems, the level-up menu) is open. At zero lives, a per-second
 * server time event drives a countdown to the next life.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using zaltanix.buildings;
using zaltanix.corebase.user;
using zaltanix.coreserver.controllers;
using Zaltanix;
using Zaltanix.Core.Game.Audio;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Base;
using Zaltanix.ZombiesWar.Chests;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.ZombieWar.Game.Model;
using static Zaltanix.ZombiesWar.Ui.ZombiesWarMenuProvider;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using ExtensionMethods = Zaltanix.ExtensionMethods.ZombieWarMiscExtensions;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class MainBar : ZombiesWarBasicMenu
    {
        [SerializeField]
        private UserInfoView _userInfoView;
        [SerializeField]
        private TextMeshProUGUI _goldLabel, _gemsLabel, _trucksLabel, _livesLabel, _currentMenuLabel;
        [SerializeField]
        private Button _shopButton, _chatButton, _settingsButton, _addGemsButton, _addGoldButton, _addTrucksButton, _addLivesButton;

        [SerializeField]
        private RectTransform _resourcesRectTransform;

        [SerializeField]
        private ParticleSystem xpXplosion, goldExplosion, gemsExplosion, gasExplosion;
        [SerializeField]
        private Transform xpTransform, gemsTransform, starsTransform, coinsTransform;
        [SerializeField]
        private FlyingParticles _flyingParticles;

        /// <summary>
        /// Holds the handles returned by the five subscriptions made in SubscribeLabels.
        /// </summary>
        private List<IDisposable> _subscriptions = new List<IDisposable>();
        /// <summary>
        /// These are the cached values the callbacks compare against. Lives and free trucks start
        /// at -1, so their first reported value differs and sets the label. Gold and gems start at
        /// 0, which the callbacks treat as not yet known, so a first nonzero value is written
        /// directly without particles.
        /// </summary>
        private int _currentGems, _currentGold, _currentLives = -1, _maxTrucks, _freeTrucks = -1;
        private ZombiesWarUserController _userController;
        private ZombiesWarGameDynamicModel _dynamicModel;
        private ZombiesWarChestSystem _chestSystem;
        [Inject]
        private ZombieWarGameStaticModel _staticModel;
        [Inject]
        private ServerTimeController _serverTimeController;
        [Inject]
        private IMessageBus _messageBus;

        /// <summary>
        /// Zenject method injection; the dynamic model is the one bound under the id localplayer.
        /// </summary>
        [Inject]
        public void InjectDependencies(ZombiesWarUserController userController,
            ZombiesWarChestSystem chestSystem,
            [Inject(Id = "localplayer")]
            ZombiesWarGameDynamicModel dynamicModel)
        {
            _userController = userController;
            _dynamicModel = dynamicModel;
            _chestSystem = chestSystem;
        }

        /// <summary>
        /// Last fragment count seen; ShowParticles flies XP particles when the main character's
        /// fragments differ from it.
        /// </summary>
        int currentFragments;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            // Captured before subscribing, so only fragments gained after initialization trigger
            // the XP flight.
            currentFragments = _dynamicModel.GetMainCharacter().fragments;
            _chestSystem.RefreshFreeTrucks();

            // Listeners are cleared before being added, so initializing again does not stack
            // duplicate handlers.
            _shopButton.onClick.RemoveAllListeners();
            _chatButton.onClick.RemoveAllListeners();
            _chatButton.onClick.RemoveAllListeners();
            _settingsButton.onClick.RemoveListener(OnClickOptions);
            _addGemsButton.onClick.RemoveAllListeners();
            _addGoldButton.onClick.RemoveAllListeners();
            _addTrucksButton.onClick.RemoveAllListeners();
            _addLivesButton.onClick.RemoveAllListeners();

            _shopButton.onClick.AddListener(OnShopButtonClick);
            _chatButton.onClick.AddListener(OnChatButtonClick);
            _addGemsButton.onClick.AddListener(OnAddGemsButtonClick);
            _addGoldButton.onClick.AddListener(OnAddGoldButtonClick);
            _settingsButton.onClick.AddListener(OnClickOptions);
            // The lives button opens the same shop tab as the trucks button.
            _addLivesButton.onClick.AddListener(OnAddkTrucksButtonClick);
            _addTrucksButton.onClick.AddListener(OnAddkTrucksButtonClick);
            SubscribeLabels();
        }

        /// <summary>
        /// Opens the shop on tab index 3; both the trucks and lives buttons use this handler.
        /// </summary>
        private void OnAddkTrucksButtonClick()
        {
            ShopMenu m = (ShopMenu)MenuProvider.TransitionTo(MenuType.ShopMenu);
            m.SetCurrentTab(3);
        }

        public void OnClickOptions()
        {
           
            // If no OptionsMenu is registered for this type, nothing happens; otherwise the menu
            // is initialized before the transition.
            OptionsMenu m = MenuProvider.GetMenuAssociatedWithType(MenuType.OptionsMenu) as OptionsMenu;
            if (m == null)
                return;
            m.Initialize();
            MenuProvider.TransitionTo(MenuType.OptionsMenu);
        }

        protected override void DoShow()
        {
            // The gold and gems callbacks use active to decide whether to play particles at once;
            // DoHide clears it.
            active = true;
            base.DoShow();

            
            // The player's gameplay level is copied from the dynamic model into the user model
            // before the info view redraws from it.
            ZombiesWarUserModel model = (ZombiesWarUserModel)_userController.View.Model;
            model.gameplayLevel = _dynamicModel.main_player.level;
            _userInfoView.UpdateView(model);


            StartRefreshResources();
            // Pending gold or gem gains that arrived while the bar was hidden are animated half a
            // second after it is shown.
            StartCoroutine(Wait());
        }

        protected override void DoHide()
        {
            active = false;
        }

        IEnumerator Wait()
        {
            yield return new WaitForSeconds(0.5f);
            ShowParticles();
        }

        private void ShowParticles()
        {
            // XP particles fly only when no gold or gem gain is pending. The cached fragment count
            // is updated first, so the same change is not animated twice.
            if (!updatedGold && !updatedGems && currentFragments != _dynamicModel.GetMainCharacter().fragments)
            {
                currentFragments = _dynamicModel.GetMainCharacter().fragments;

                _flyingParticles.DoFlyParticles(FlyingParticlesType.XP, Vector3.zero, xpTransform.position, 2, () =>
                {
                    _audioSystem.Play("UI-CountMaterials");
                    xpXplosion.Play();
                });
            }

            if (updatedGold)
            {
                var duration = 2f;
                // When gems are also pending in this call, the coin flight gets -2 instead of 2;
                // the gem flight below keeps 2.
                if (updatedGems)
                    duration = -2f; 

                // The flag is cleared before the flight starts, but newGoldValue is read only when
                // the particles land. A gain that arrives mid-flight therefore sets the value the
                // label ends on.
                updatedGold = false;
                _flyingParticles.DoFlyParticles(FlyingParticlesType.COINS, Vector3.zero, coinsTransform.position, duration, () =>
                {
                    _audioSystem.Play("UI-CountGold");
                    goldExplosion.Play();
                    // The label changes only on landing, so the displayed count catches up with
                    // the animation.
                    RefreshGold(newGoldValue);
                });
            }

            if (updatedGems)
            {
                updatedGems = false;
                _flyingParticles.DoFlyParticles(FlyingParticlesType.GEMS, Vector3.zero, gemsTransform.position, 2, () =>
                {
                    _audioSystem.Play("UI-CountPremium");
                    gemsExplosion.Play();
                    RefreshGems(newGemsValue);
                });
            }
        }

        bool updatedGold, updatedGems, active;

        int newGoldValue, newGemsValue;
        private void SubscribeLabels()
        {
            var PGoldDisp = _userController.SubscribeLocal("gold", value =>
            {
                // Example: with _currentGold 500 and a new value of 700, 700 is held as pending
                // and flagged. A drop to 300, or any value while _currentGold is still 0, goes
                // straight to the label.
                if (value >= _currentGold && _currentGold != 0)
                {
                    newGoldValue = value;
                    updatedGold = true;

                  
                    // The pending gain plays at once only while an object named ShopMenu is active
                    // and the bar is shown; otherwise it waits for the next DoShow.
                    GameObject go = GameObject.Find("ShopMenu");

                    if (go != null && go.activeInHierarchy && active )
                        ShowParticles();

                }
                else
                {
                    RefreshGold(value);
                }
            });

            var PGemsDisp = _userController.SubscribeLocal("gems", value =>
            {
                // Unlike gold, an unchanged gem count is ignored.
                if (value != _currentGems)
                {
                    if (value >= _currentGems && _currentGems != 0)
                    {

                        newGemsValue = value;
                        updatedGems = true;
                        GameObject go = GameObject.Find("ShopMenu");

                        if (go != null && go.activeInHierarchy && active)
                            ShowParticles();

                        else
                        {
                            // Gem gains also play at once while the level-up menu is open.
                            GameObject goUserLevelUp = GameObject.Find("UserLevelUpMenu");
                            if (goUserLevelUp != null && goUserLevelUp.activeInHierarchy && active)
                                ShowParticles();
                        }

                    }
                    else
                        RefreshGems(value);
                }
            });

            var PFreeTrucksDiob = _userController.SubscribeFreeTrucks(value =>
            {
                if (value != _freeTrucks)
                    RefreshFreeTrucks(value);
            });

            var trucksSub = _userController.SubscribeLocal("trucks", value =>
            {
                if (value != _maxTrucks)
                {
                    // A change in truck capacity makes the chest system recount free trucks before
                    // the label shows the new maximum.
                    _chestSystem.RefreshFreeTrucks();
                    RefreshMaxTrucks(value);
                }
            });

            var PLivesDisp = _userController.SubscribeLocal("lives", value =>
            {
                if (value != _currentLives)
                {
                    RefreshLives(value);
                }
            });
            _subscriptions.Add(PGoldDisp);
            _subscriptions.Add(PGemsDisp);
            _subscriptions.Add(trucksSub);
            _subscriptions.Add(PFreeTrucksDiob);
            _subscriptions.Add(PLivesDisp);
        }

        private void RefreshGems(int value)
        {
            _currentGems = value;
            _gemsLabel.text = value.ToDotSeparated();
            StartRefreshResources();
        }

        private void RefreshGold(int value)
        {
            _currentGold = value;
            _goldLabel.text = value.ToDotSeparated();
            StartRefreshResources();
        }

        private void RefreshFreeTrucks(int value)
        {
            _freeTrucks = value;
            // Shows free over maximum, such as 2/5. Both truck refreshes rebuild the full text
            // from the two cached values.
            _trucksLabel.text = _freeTrucks + "/" + _maxTrucks;
            StartRefreshResources();
        }

        private void RefreshMaxTrucks(int value)
        {
            _maxTrucks = value;
            _trucksLabel.text = _freeTrucks + "/" + _maxTrucks;
            StartRefreshResources();
        }

        private void RefreshLives(int value)
        {
            _currentLives = value;
            // With lives left, any running countdown is stopped. The label then shows the count
            // over the first storage value of the LIFE_MINE building, such as 3/5.
            if (value != 0)
            {
                _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshLivesTimer);

                BuildingStaticModel tank = _staticModel.GetBuilding("LIFE_MINE");

               

                _livesLabel.text = value.ToDotSeparated() + "/" + tank.resource_storage[0];
            }
            else
            {
                // At zero lives, the label becomes a countdown refreshed on every server second
                // event; calling it once with null fills the label immediately.
                _messageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(RefreshLivesTimer);

                RefreshLivesTimer(null);
            }
        }

        private void RefreshLivesTimer(IMessageBusEvent message)

        {

            BuildingStaticModel tank = _staticModel.GetBuilding("LIFE_MINE");
            BuildingDynamicModel model = _dynamicModel.GetBuilding("LIFE_MINE");

            // Seconds per life are 3600 divided by the first production rate, so 4 per hour gives
            // 900.
            float requerTime = (60f * 60f) / tank.resource_production[0];

            int currentTimestamp = _serverTimeController.GetServerTimestamp();
           

            float diff = currentTimestamp - model.lastProductionTime;

            // This is the time left in the current production cycle. With 900 s per life and 1000
            // s since last production, 1000 % 900 = 100, so 800 s remain.
            float timeSpan = requerTime - (diff % (requerTime));

            // When the remaining time reaches zero or below, the label shows one life and the
            // countdown stops listening.
            if (timeSpan <= 0)
            {
                _livesLabel.text = "1" + "/" + tank.resource_storage[0];
                _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshLivesTimer);
            }
            else
            {
                _livesLabel.text = TimeSpan.FromSeconds(timeSpan).ToShortReadableTime();
            }
        }

        public void RefreshName(String menuName)
        {
            // Menu names are localization keys looked up in the UI category.
            _currentMenuLabel.text = LocalizationSystem.Localize(menuName, LocalizationSystem.ECategory.UI);
        }

        private void OnShopButtonClick()
        {
            // The shop button also initializes the shop after selecting tab 0; the gold button
            // opens the same tab without it.
            ShopMenu m = (ShopMenu)MenuProvider.TransitionTo(MenuType.ShopMenu);
            m.SetCurrentTab(0);
            m.Initialize();
        }

        private void OnChatButtonClick()
        {

        }

        private void OnAddGemsButtonClick()
        {
            ShopMenu m = (ShopMenu)MenuProvider.TransitionTo(MenuType.ShopMenu);
            m.SetCurrentTab(1);
        }

        private void OnAddGoldButtonClick()
        {
            ShopMenu m = (ShopMenu)MenuProvider.TransitionTo(MenuType.ShopMenu);
            m.SetCurrentTab(0);
        }

        public Vector3 GetResourceWidgetLocation(string resource)
        {
            return Vector3.zero;
        }

        public void StartRefreshResources()
        {
            // Coroutines can only run on an active object. The rebuild is deferred to the end of
            // the frame, after the label texts set during this frame.
            if (gameObject.activeInHierarchy)
                StartCoroutine(RefreshResourcesSize());
            else
            {
                RefreshResourcesSize();
            }
        }

        private IEnumerator RefreshResourcesSize()
        {
            yield return new WaitForEndOfFrame();
            LayoutRebuilder.MarkLayoutForRebuild(_resourcesRectTransform);
         }
    }
}
