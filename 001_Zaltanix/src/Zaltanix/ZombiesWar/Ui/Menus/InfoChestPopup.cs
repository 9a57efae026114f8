/*
 * Shows a popup for one chest with its title, banner, possible rewards and a footer of action
 * buttons that depends on the chest's state. Setup stores the chest and its slot, and
 * RefreshChestInfo fills the reward widget pools and picks a footer. The footer is attack and
 * abandon for a ready event chest, loot for a ready chest, start unlocking, or pay gems or watch a
 * video while the chest is locked. In the pay or watch state the popup follows the server's
 * per-second event, and RefreshTimer updates the time and price and switches the footer when the
 * time runs out. Chest server calls report to OnOpenSucceed or OnError, and a success with prizes
 * passes them to the gacha opening menu and closes the popup.
 */
using System;
using System.Collections;
using zaltanix.chests;
using zaltanix.coreserver.calls.gachas;
using zaltanix.coreserver.controllers;
using zaltanix.corebase;
using zaltanix.tutorial;
using zaltanix.ui;
using zaltanix.video;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Chests;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.ZombiesWar.Ui.Widgets;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using Zaltanix.ZombiesWar.Ui.Widgets.Gacha;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombieWar.Game.Model;
using Zaltanix.ZombiesWar.Ai.Bot;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.Core.Game.Arenas;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.ZombiesWar.Utils.Localization;
using TMPro;
using static Zaltanix.ZombiesWar.Systems.GameModeGenerator;
using Zaltanix.ZombiesWar.Systems.Gacha;
using BattleSystem = global::ZombiesWar.Systems.BattleSystem;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// Nothing is shown until Setup gives it a chest; the refresh methods return early while _chest
    /// is null.
    /// </summary>
    public class InfoChestPopup : BasicMenu
    {
        [SerializeField] private Button _closeButton = null;

        /// <summary>
        /// The basic button is reused for attack, watch video and explore, and its listener is
        /// replaced each time a footer state is set.
        /// </summary>
        [SerializeField] private Button _basicButton = null;
        [SerializeField] private Button _lootButton = null;
        [SerializeField] private Button _gemsButton = null;
        [SerializeField] private Button _abandonButton = null;

        [SerializeField] private TextMeshProUGUI _descLabel = null;
        [SerializeField] private TextMeshProUGUI _basicButtonLabel = null;
        /// <summary>
        /// Shows the gem price for opening the chest at once, updated by RefreshTimer.
        /// </summary>
        [SerializeField] private ResourceLabelWidget _gemsButtonLabel = null;

        [SerializeField] private GameObject _timeGameObject = null;
        [SerializeField] private TextMeshProUGUI _timeLabel = null;
        [SerializeField] private TextMeshProUGUI _titleLabel = null;

        [SerializeField] private Image _chestImage = null;

        /// <summary>
        /// Both pools are filled by RefreshChestInfo and emptied in DoHide, or before a refresh in
        /// OnOpenSucceed.
        /// </summary>
        [SerializeField] private ObjectPool _fixedRewardPool = null;
        [SerializeField] private ObjectPool _cardRewardPool = null;

        private ChestModel _chest;
        /// <summary>
        /// Sent together with the chest id on every server call that opens or removes the chest.
        /// </summary>
        private string _chestSlotIndex;
        private GameSettings _gameSettings;
        private ZombiesWarChestSystem _chestsSystem;
        private ServerTimeController _timeController;
        private IAssetProvider _assetProvider;
        private IMessageBus _messageBus;
        private ZombiesWarMenuProvider _menuProvider;
        private UserResourcesController _resourceController;
        private ZombieWarGameStaticModel _staticModel;
        private VideoAdSystem _videoAdSystem;
        private Action _onOpenNowCallback;
        GachaSystem _gachaSystem;
        BattleData _battleData;
        BattleSystem _battleSystem;

        /// <summary>
        /// Not called here; it is handed to the gacha opening menu in OpenChestMenu.
        /// </summary>
        private Action _callbackOnCloseGachaMenu;

        /// <summary>
        /// Zenject calls this to supply the services; the popup keeps a reference to each one.
        /// </summary>
        [Inject]
        public void InjectDependencies(GameSettings gameSettings, ZombiesWarChestSystem chestSystem, ServerTimeController serverTimeController, IAssetProvider assetProvider, IMessageBus messageBus, ZombiesWarMenuProvider menuController,UserResourcesController resourceController, ZombieWarGameStaticModel staticModel, VideoAdSystem videoAdSystem, GachaSystem gachaSystem, BattleData battleData, BattleSystem battleSystem)
        {
            _chestsSystem = chestSystem;
            _timeController = serverTimeController;
            _assetProvider = assetProvider;
            _messageBus = messageBus;
            _menuProvider= menuController;
            _resourceController = resourceController;
            _gameSettings = gameSettings;
            _staticModel = staticModel;
            _videoAdSystem = videoAdSystem;
            _gachaSystem = gachaSystem;
            _battleData = battleData;
            _battleSystem = battleSystem;
        }

        /// <summary>
        /// Listeners are cleared before being added, so repeated initialization leaves only one
        /// handler per button. Listeners for the loot, basic and gems buttons are set later by the
        /// footer methods.
        /// </summary>
        protected override void DoInitialize()
        {
            base.DoInitialize();
            _closeButton.onClick.RemoveAllListeners();
            _basicButton.onClick.RemoveAllListeners();
            _gemsButton.onClick.RemoveAllListeners();
            _abandonButton.onClick.RemoveAllListeners();

            _closeButton.onClick.AddListener(OnCloseButtonClick);
            _abandonButton.onClick.AddListener(OnAbandonButtonClick);
        }

        protected override void DoShow()
        {
            base.DoShow();
            // The tutorial event waits in a coroutine instead of firing at once, delayed by
            // WaitAndSendEvent.
            StartCoroutine(WaitAndSendEvent());
        }

        /// <summary>
        /// WaitForSeconds uses scaled time, so the 0.6 s delay stretches or stops with
        /// Time.timeScale. If the GameObject is deactivated before the delay ends, Unity stops the
        /// coroutine and the event is not sent.
        /// </summary>
        IEnumerator WaitAndSendEvent()
        {
            yield return new WaitForSeconds(0.6f);
            _messageBus.Notify<TutorialMessageEvent>(new TutorialMessageEvent(MESSAGE_EVENTS.MESSAGE_EVENT_OPEN_INFO_CHEST));
        }

        protected override void DoHide()
        {
            base.DoHide();
            // Matches the Subscribe in SetInmediateUnlockingButtons, so the timer stops updating
            // this popup while it is hidden.
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);

            // free reward widgets
            _fixedRewardPool.FreeAll();
            _cardRewardPool.FreeAll();
        }

        /// <summary>
        /// Must be called before the popup can show anything. The chest and slot stay set after
        /// hiding and are used by every later button handler.
        /// </summary>
        public void Setup(ChestModel chest, string chestSlotIndex)
        {
            _chest = chest;
            _chestSlotIndex = chestSlotIndex;

            RefreshChestInfo();
        }

        private void RefreshChestInfo()
        {
            if (_chest == null) return;

            // A locked event chest is titled like any other chest by its gacha key. Only once it
            // is ready does it use the event key; for example, event_name "boss" gives
            // "BOSS_EVENT_TITLE".
            bool isEventBox = _chest.IsEvent && _chestsSystem.IsReadyToBeOpened(_chest);
            string chestName = isEventBox
                ? _chest.template.event_name.ToUpper() + "_EVENT_TITLE"
                : _chest.template.gacha;

            // The localized title is a format string whose placeholder gets the arena variant plus
            // one, so variant 0 shows as 1.
            ArenaStaticModel arenaStaticModel = _staticModel.GetArena(_chest.data.arena);
            int arenaVariant = arenaStaticModel.variant;
            string arenaForTitle = LocalizationSystem.Localize(chestName, LocalizationSystem.ECategory.CHESTS);
            _titleLabel.text = string.Format(arenaForTitle, arenaVariant + 1);

            _chestImage.sprite = SelectBanner();

            // Fixed rewards are added before card rewards, which sets the order of the widgets
            // within their pools.
            SetFixedRewards(arenaVariant);
            SetCardRewards(arenaVariant);

            RefreshFooter();
        }

        /// <summary>
        /// A chest that is not ready always gets the unexplored banner, even if it is an event
        /// chest. A ready event chest gets a banner by event_name, and any name other than "zombie"
        /// or "boss" falls back to the survivors banner.
        /// </summary>
        private Sprite SelectBanner()
        {
            if (_chest == null) return null;
            if (_chestsSystem.IsReadyToBeOpened(_chest))
            {
                if (_chest.IsEvent)
                {
                    switch (_chest.template.event_name)
                    {
                        case "zombie": return _assetProvider.ProvideResourceByName<Sprite>("banner_horde", false, CleanType.DONTCLEAN);
                        case "boss": return _assetProvider.ProvideResourceByName<Sprite>("banner_boss", false, CleanType.DONTCLEAN);
                        default: return _assetProvider.ProvideResourceByName<Sprite>("banner_survivors", false, CleanType.DONTCLEAN);
                    }
                }
                return _assetProvider.ProvideResourceByName<Sprite>("banner_loot", false, CleanType.DONTCLEAN);
            }
            return _assetProvider.ProvideResourceByName<Sprite>("banner_unexplored", false, CleanType.DONTCLEAN);
        }

        /// <summary>
        /// Adds one card widget per rarity above common that can hold cards, using the length of
        /// chest_item_amounts as the number of rarities. Common (index 0) is shown only when no
        /// higher rarity had cards. Example: length 4 with maximums 0, 3, 0 for rarities 1 to 3
        /// gives a single widget for rarity 2 showing "3". If all three are 0 and common is 5, a
        /// Common widget shows "5". An empty array adds nothing.
        /// </summary>
        private void SetCardRewards(int arena)
        {
            int itemsInChest = 0;

            if (_chest.template.chest_item_amounts.Length == 0) return;

            for (int i = 1; i < _chest.template.chest_item_amounts.Length; i++)
            {
                // The loop index is used both as the rarity for the template lookup and, cast to
                // ERarity, for the widget.
                int value = _chest.template.GetChestMaxCardsByRarity(arena, i);
                if (value > 0)
                {
                    CardContainedWidget widget = _cardRewardPool.Provide<CardContainedWidget>();
                    widget.Set((ERarity)i, value.ToString());
                    itemsInChest++;
                }
            }

            if (itemsInChest == 0)
            {
                int commmon = _chest.template.GetChestMaxCardsByRarity(arena, 0);
                if (commmon > 0)
                {
                    CardContainedWidget widget = _cardRewardPool.Provide<CardContainedWidget>();
                    widget.Set(ERarity.Common, commmon.ToString());
                }
            }

        }

        /// <summary>
        /// The template returns each amount as display text. An entry is skipped when the text is
        /// empty or "none", or "0-0" for the card range, so only rewards the chest can give are
        /// listed. The first argument to Set names the icon to show.
        /// </summary>
        private void SetFixedRewards(int arena)
        {
            string gold = _chest.template.GetGoldAmount(arena);
            if (gold != string.Empty && gold != "none")
            {
                ItemPosibleRewardWidget widget = _fixedRewardPool.Provide<ItemPosibleRewardWidget>();
                widget.Set("gold", gold);
            }

            string gems = _chest.template.GetGemsAmount(arena);
            if (gems != string.Empty && gems != "none")
            {
                ItemPosibleRewardWidget widget = _fixedRewardPool.Provide<ItemPosibleRewardWidget>();
                widget.Set("gems", gems);
            }

            string cards = _chest.template.GetTotalRangeOfCards(arena);
            if (cards != string.Empty && cards != "0-0")
            {
                ItemPosibleRewardWidget widget = _fixedRewardPool.Provide<ItemPosibleRewardWidget>();
                widget.Set("cards_total_icon", cards);
            }
        }

        /// <summary>
        /// For a chest that is not ready, the start-unlock footer is used only when it is not
        /// already opening and at least one freeTrucks resource is left. An opening chest, or one
        /// with no free trucks, gets the pay or video footer.
        /// </summary>
        private void RefreshFooter()
        {
            if (_chest == null) return;
            if (_chestsSystem.IsReadyToBeOpened(_chest))
            {
                if (_chest.IsEvent)
                    SetEventButtons();
                else
                    SetReadyToOpenButtons();
            }
            else
            {
                if (!_chest.data.isOpening && _resourceController.Get("freeTrucks") > 0)
                    SetStartUnlockingButtons();
                else
                    SetInmediateUnlockingButtons();
            }
        }

        /// <summary>
        /// Unsubscribes because this can be reached from RefreshTimer when the time runs out, and
        /// the timer is not needed after that.
        /// </summary>
        private void SetEventButtons()
        {
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);

            _gemsButton.gameObject.SetActive(false);

            _basicButton.gameObject.SetActive(true);
            _lootButton.gameObject.SetActive(false);

            _abandonButton.gameObject.SetActive(true);

            _descLabel.gameObject.SetActive(false);
            _timeGameObject.SetActive(false);

            _basicButtonLabel.text = LocalizationSystem.Localize("ATTACK", LocalizationSystem.ECategory.UI);
            _basicButton.onClick.RemoveAllListeners();
            _basicButton.onClick.AddListener(OnFightButtonClick);
        }

        /// <summary>
        /// The loot button opens the chest through OpenChest. Abandon is hidden here, unlike for
        /// event chests.
        /// </summary>
        private void SetReadyToOpenButtons()
        {
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);

            _gemsButton.gameObject.SetActive(false);

            _basicButton.gameObject.SetActive(false);
            _lootButton.gameObject.SetActive(true);

            _descLabel.gameObject.SetActive(false);
            _abandonButton.gameObject.SetActive(false);
            _timeGameObject.SetActive(false);

            _lootButton.onClick.RemoveAllListeners();
            _lootButton.onClick.AddListener(OpenChest);
        }

        private void SetInmediateUnlockingButtons()
        {
            // The timer refreshes every second while in this state. RefreshTimer switches to the
            // loot or event buttons once the time runs out.
            _messageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);

            // A video chest uses the basic button to watch an ad; other chests use the gems button
            // to pay.
            bool isVideoChest = IsVideoChest(_chest);

            _gemsButton.gameObject.SetActive(!isVideoChest);
            _basicButton.gameObject.SetActive(isVideoChest);

            _lootButton.gameObject.SetActive(false);
            _abandonButton.gameObject.SetActive(false);

            string exploreButtonText = isVideoChest ? "UI_WATCH_VIDEO" : "EXPLORE";

            _basicButtonLabel.text = LocalizationSystem.Localize(exploreButtonText, LocalizationSystem.ECategory.UI);
            _descLabel.gameObject.SetActive(false);

            _timeGameObject.SetActive(true);
            // Called directly so the time and price appear at once instead of after the first
            // tick. If the time is already zero this switches the footer to the ready state.
            RefreshTimer(null);

            _basicButton.onClick.RemoveAllListeners();
            _gemsButton.onClick.RemoveAllListeners();

            if(isVideoChest)
            {
                _basicButton.onClick.AddListener(OnWatchVideo);
            }
            else
            {
                // A chest whose unlock has already started is finished through
                // FinishOpenInstantly. One that has not started is opened through OpenInstantly.
                if (_chest.data.isOpening)
                    _gemsButton.onClick.AddListener(OnFinishChestInmediatly);
                else
                    _gemsButton.onClick.AddListener(OnOpenChestInmediatly);
            }
        }

        /// <summary>
        /// Does not subscribe to the per-second event, so the time label keeps the value from this
        /// single RefreshTimer call while in this state.
        /// </summary>
        private void SetStartUnlockingButtons()
        {
            _gemsButton.gameObject.SetActive(false);

            _basicButton.gameObject.SetActive(true);

            _descLabel.gameObject.SetActive(false);
            _abandonButton.gameObject.SetActive(false);
            _lootButton.gameObject.SetActive(false);
            _timeGameObject.SetActive(true);

            RefreshTimer(null);

            bool isVideoChest = IsVideoChest(_chest);

            string exploreButtonText = isVideoChest ? "UI_WATCH_VIDEO" : "EXPLORE";
            _basicButtonLabel.text = LocalizationSystem.Localize(exploreButtonText, LocalizationSystem.ECategory.UI);

            if (isVideoChest)
            {
                _basicButton.onClick.RemoveAllListeners();
                _basicButton.onClick.AddListener(OnWatchVideo);
            }
            else
            {
                _basicButton.onClick.RemoveAllListeners();
                _basicButton.onClick.AddListener(StartUnlockingChest);
            }
        }

        /// <summary>
        /// Runs on each SecondElapsedEvent while subscribed, and is called with null when a footer
        /// is set up; the event argument is not read.
        /// </summary>
        private void RefreshTimer(IMessageBusEvent busEvent)
        {
            if (_chest == null) return;

            TimeSpan remainingTime = _chestsSystem.GetOpenTimeLeft(_chest);

            // Zero or negative remaining time means the chest can be looted, so the footer
            // switches to the loot buttons, or to the event buttons for an event chest. The
            // subscription is removed there.
            if (remainingTime.TotalSeconds <= 0)
            {
                if (_chest.IsEvent)
                    SetEventButtons();
                else
                    SetReadyToOpenButtons();
            }
            else
            {
                // The remaining time is passed by ref, so the price call may change it, and the
                // label shows whatever time it leaves.
                int remainingCost = _chestsSystem.GetOpenInstantlyPriceQuantity(_chest, ref remainingTime);
                // Formats the time using units from seconds up to days.
                string remainingTimeText = remainingTime.ToShortReadableTime(-1, TIME_UNIT.SECOND, TIME_UNIT.DAY);

                _timeLabel.text = remainingTimeText;
                _gemsButtonLabel.Set(remainingCost, EResource.Gems, ResourceLabelWidget.EMode.Cost);
            }
        }

        /// <summary>
        /// Depends on ad availability at the moment it is called, so the same basic chest can show
        /// the video button on one refresh and the gems button on another.
        /// </summary>
        private bool IsVideoChest(ChestModel chest)
        {
            return _videoAdSystem.IsVideoAvailable() && chest.data.templateId.Contains("BASIC_BOX");
        }

        public void SetCallbackCloseGachaMenu(Action callbackOnCloseGachaMenu)
        {
            _callbackOnCloseGachaMenu = callbackOnCloseGachaMenu;
        }

        /// <summary>
        /// Shows the loading menu before the server call; OnOpenSucceed or OnError hides it. The
        /// tutorial event is sent as soon as the call is issued, without waiting for the reply.
        /// </summary>
        public void OpenChest()
        {
            _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
            _chestsSystem.FinishOpen(_chest.Id, _chestSlotIndex, OnOpenSucceed, OnError);
            _messageBus.Notify<TutorialMessageEvent>(new TutorialMessageEvent(MESSAGE_EVENTS.MESSAGE_EVENT_CLICK_OPEN_CHEST));
        }

        /// <summary>
        /// Checks the freeTrucks count again at click time. If none are left, it falls back to the
        /// gem-paid finish path instead of starting an unlock.
        /// </summary>
        public void StartUnlockingChest()
        {
            _messageBus.Notify<TutorialMessageEvent>( new TutorialMessageEvent(MESSAGE_EVENTS.MESSAGE_EVENT_START_UNLOCK_CHEST));

            if(_resourceController.Get("freeTrucks") > 0)
            {
                Debug.Log("#CHEST WIDGET# start unlock");
                _chestsSystem.StartOpen(_chest.Id, () =>
                {
                    // it refreshes the free truck counter
                    _messageBus.Notify<ChestEvent>(default(ChestEvent));
                    // On success the popup closes, and the chest keeps unlocking on the server
                    // side.
                    OnCloseButtonClick();
                }, OnError);
            }
            else
            {
                OnFinishChestInmediatly();
            }
        }

        /// <summary>
        /// The price is computed with a throwaway time value. The loading menu and the server call
        /// sit inside the callback given to CheckResource with that gem price, so they run only
        /// when that callback is invoked.
        /// </summary>
        public void OnOpenChestInmediatly()
        {
            TimeSpan rewardTime = default(TimeSpan);
            int remainingCost = _chestsSystem.GetOpenInstantlyPriceQuantity(_chest, ref rewardTime);

            Debug.Log("#CHEST WIDGET# try open instantly");
            _resourceController.CheckResource("gems", remainingCost, () =>
            {
                _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
                _chestsSystem.OpenInstantly(_chest.Id, _chestSlotIndex, OnOpenSucceed, OnError);
            }, null, 1);
        }

        private void OnFinishChestInmediatly()
        {
            Debug.Log("#CHEST WIDGET# try finish instantly");

            TimeSpan rewardTime = default(TimeSpan);
            // Despite its name, remainingTime holds the gem price returned for instant opening.
            int remainingTime = _chestsSystem.GetOpenInstantlyPriceQuantity(_chest, ref rewardTime);
            _resourceController.CheckResource("gems", remainingTime, () => FinishOpenInstantly(), null, 1);
        }

        /// <summary>
        /// The result callback receives whether the ad was viewed. In the editor the chest is
        /// opened even if it was not, so the flow can be tested without ads.
        /// </summary>
        private void OnWatchVideo()
        {
            Debug.Log("#CHEST WIDGET# try open video");
            _videoAdSystem.ShowVideo(String.Empty, (viewed) =>
            {
                Debug.Log("Video chest " + (viewed ? "showed" : "not showed. Blame the video ad"));
                if (viewed || Application.isEditor)
                {
                    _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
                    _chestsSystem.OpenWithVideo(_chest.Id, _chestSlotIndex, OnOpenSucceed, OnError);
                }
                else
                {
                    _menuProvider.ShowConfirmationPopup("UI_VIDEO_ERROR", null, "ACCEPT");
                }
            });
        }

        /// <summary>
        /// The chest is removed only if the dialog's accept button calls
        /// abandonChestConfirmationCallback; cancel does nothing.
        /// </summary>
        void OnAbandonButtonClick()
        {
            _menuProvider.ShowDialogPopup("ASK_ABANDON_CHEST", abandonChestConfirmationCallback, null, "ACCEPT", "CANCEL");
        }

        /// <summary>
        /// Every server reply ends here, so the loading menu is hidden first. A null prize array
        /// only refreshes the popup. The pools are freed before RefreshChestInfo because that
        /// method adds widgets without removing the old ones.
        /// </summary>
        private void OnOpenSucceed(GachaPrizesModel[] prizes)
        {
            _menuProvider.HideLoadingMenu();

            if (prizes == null)
            {
                // free old reward widgets and recreate the reward list
                _fixedRewardPool.FreeAll();
                _cardRewardPool.FreeAll();

                RefreshChestInfo(); 
            }
            else
            {
                // Marks the chest claim step for analytics before the prizes are logged and shown.
                CoreLoopAnalyticHelper.CompleteStep(CoreLoopAnalyticHelper.Step.ClaimChest);

                // Builds a debug log with the prize count and, for each prize, its created items,
                // characters, json and value.
                string rewards_log = "#test chest# Nº Items: " + prizes.Length + "\n";

                foreach (GachaPrizesModel iterator in prizes)
                {
                    //we walk along two arrays inside our object
                    foreach (string item in iterator.items_created)
                    {
                        rewards_log += item;
                    }
                    foreach (string item in iterator.characters_created)
                    {
                        rewards_log += item;
                    }

                    rewards_log += (" " + iterator.json + " " + iterator.value + "\n");
                }

                if ((_chest != null))
                {
                    // Removes any PlayerPrefs entry stored under this chest's id.
                    PlayerPrefs.DeleteKey(_chest.Id);
                }

                Debug.Log(rewards_log);
                // The gacha menu is set up while _chest is still available, and only then does the
                // popup close and ChestEvent notify other listeners.
                OpenChestMenu(prizes);

                OnCloseButtonClick();

                _messageBus.Notify<ChestEvent>(default(ChestEvent));
            }
        }

        /// <summary>
        /// If the menu provider does not return a GachaOpeningMenu, this returns without showing
        /// the prizes. Otherwise it converts the prizes from the legacy model and moves to the
        /// gacha menu.
        /// </summary>
        void OpenChestMenu(GachaPrizesModel[] prizes)
        {
            GachaOpeningMenu gachaOpening = _menuProvider.GetMenuAssociatedWithType(ZombiesWarMenuProvider.MenuType.Gacha) as GachaOpeningMenu;
            if(gachaOpening == null)
            {
                return;
            }

            GachaPrizeModel[] convertedPrize = _gachaSystem.ConvertFromLegacy(prizes);
            gachaOpening.SetupGacha(_chest.Id, convertedPrize, _chest.template.id, "CHEST_WIDGET", _callbackOnCloseGachaMenu);
            _menuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.Gacha, true, false);
        }

        /// <summary>
        /// Any failed chest call hides the loading menu, closes the popup and logs the numeric
        /// error code.
        /// </summary>
        private void OnError(int error)
        {
            _menuProvider.HideLoadingMenu();
            OnCloseButtonClick();
            Debug.LogError("Error detecte on chest call. Error nº " + error);
        }

        /// <summary>
        /// Difficulty is derived from the chest's time_to_open. The seed comes from Random.Range
        /// with an int maximum, which is exclusive, so it lies in 0 to int.MaxValue - 1. An
        /// event_name other than the three cases starts no battle, but the popup still closes.
        /// </summary>
        public void OnFightButtonClick()
        {
            int difficulty = _battleSystem.CalculateDifficultyForMapEvent(_chest.template.time_to_open);
            int seed = UnityEngine.Random.Range(0, int.MaxValue);

            switch (_chest.template.event_name)
            {
                case "boss": GoToBoss(difficulty, seed); break;
                case "zombie": GoToHorde(difficulty, seed); break;
                case "survivors": GoToSurvivors(); break;
            }

            OnCloseButtonClick();
        }

        /// <summary>
        /// Unlike the other two events, survivors uses no difficulty or seed; the bot and the scene
        /// are both derived from time_to_open.
        /// </summary>
        void GoToSurvivors()
        {
            BotConfig botConfig = _battleSystem.CalculateRandomBotForMapEvent(_chest.template.time_to_open);
            string sceneName = _battleSystem.CalculateSceneForMapEvent(_chest.template.time_to_open);
            _battleSystem.BattleSurvivorsMapEvent(botConfig.id, sceneName);
        }

        /// <summary>
        /// The spawn mask and scene come from time_to_open, while difficulty and seed come from
        /// OnFightButtonClick.
        /// </summary>
        void GoToHorde(int difficulty, int seed)
        {
            ZombiesSpawnMask hordeBattleSpawnMask = _battleSystem.CalculateSpawnMaskForHordeMapEvent(_chest.template.time_to_open);
            string sceneName = _battleSystem.CalculateSceneForMapEvent(_chest.template.time_to_open);
            _battleSystem.BattleHordeMapEvent(difficulty, seed, hordeBattleSpawnMask, sceneName);
        }

        /// <summary>
        /// Same flow as GoToHorde, but uses the boss spawn mask and starts a boss battle.
        /// </summary>
        void GoToBoss(int difficulty, int seed)
        {
            ZombiesSpawnMask bossBattleSpawnMask = _battleSystem.CalculateSpawnMaskForBossMapEvent(_chest.template.time_to_open);
            string sceneName = _battleSystem.CalculateSceneForMapEvent(_chest.template.time_to_open);
            _battleSystem.BattleBossMapEvent(difficulty, seed, bossBattleSpawnMask, sceneName);
        }

        /// <summary>
        /// Shows the loading menu and opens the chest instantly, with the reply handled by
        /// OnOpenSucceed or OnError.
        /// </summary>
        void FinishOpen()
        {
            _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
            _chestsSystem.OpenInstantly(_chest.Id, _chestSlotIndex, OnOpenSucceed, OnError);
        }

        /// <summary>
        /// Called only from the CheckResource callback in OnFinishChestInmediatly, for a chest
        /// whose unlock has already started.
        /// </summary>
        void FinishOpenInstantly()
        {
            _menuProvider.ShowLoadingMenu("UI_WAITING_SERVER");
            _chestsSystem.FinishOpenInstantly(_chest.Id, _chestSlotIndex, OnOpenSucceed, OnError);
        }

        /// <summary>
        /// Runs after the abandon dialog is accepted. It removes the chest in its slot and closes
        /// the popup on success; on failure OnError closes it.
        /// </summary>
        void abandonChestConfirmationCallback()
        {
            _chestsSystem.RemoveChest(_chest.Id, _chestSlotIndex, OnCloseButtonClick, OnError);
        }
    }
}
