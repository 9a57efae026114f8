/*
 * Shows one chest slot, picking a free, unlocking, ready-to-open or occupied look from the
 * ChestModel given to Show. Show hides every marker, binds the button to the info popup, and then
 * picks a branch. No model gives a free slot. An opening chest that isn't ready gives unlocking,
 * using a video look when a video ad is available and the template is a basic box. A ready chest
 * gets the pulsing loot look, and any other chest is occupied. While unlocking, RefreshTimer
 * listens to the server's per-second event and switches the slot to ready once the finish time
 * passes. Each state method unsubscribes the handlers it doesn't use, so a reused widget keeps no
 * stale per-second listeners.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Chests;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zaltanix.ZombiesWar.Systems.Gacha;
using Zaltanix.ZombiesWar.Utils.Localization;
using zaltanix.corebase;
using zaltanix.coreserver.controllers;
using zaltanix.video;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.ZombiesWar.Utils;
using zaltanix.tutorial;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{

    public class ChestWidget : View<ChestModel>
    {
        /// <summary>
        /// Used only to send tutorial notifications; the per-second subscriptions go through
        /// _messageBus.
        /// </summary>
        [Inject]
        private IMessageBus bus;
        [SerializeField]
        private TextMeshProUGUI _timerLabel;
        [SerializeField]
        private GameObject _speedUpMarker;
        [SerializeField]
        private GameObject _speedUpLabels;
        [SerializeField]
        private GameObject _readyMarker;
        [SerializeField]
        private GameObject _timeMarker;
        [SerializeField]
        private GameObject _animatedTimeMarker;
        [SerializeField]
        private Button _chestButton;
        [SerializeField]
        private Animation _animation;
        [SerializeField]
        private TextMeshProUGUI _readyMarkerLabel;
        [SerializeField]
        private TextMeshProUGUI _gemsText;
        [SerializeField]
        private Image _tackImage;
        /// <summary>
        /// Captured in InjectDependencies from the signal's world position; SetSignal swings the
        /// signal's X around this value.
        /// </summary>
        Vector3 signalStartPosition;
        private ZombiesWarChestSystem _chestSystem;
        private GachaSystem _gachaSystem;
        private ServerTimeController _timeController;
        private IAssetProvider _assetProvider;
        private IMessageBus _messageBus;
        private ZombiesWarMenuProvider _menuProvider;
        private UserResourcesController _resourceController;
        private VideoAdSystem _videoAdSystem;
        /// <summary>
        /// Static, so one value is shared by every ChestWidget instance.
        /// </summary>
        private static bool thereIsAnOpenedChest = false;
        /// <summary>
        /// Holds a single callback, and each SetOnDisposeCallback call replaces it. It runs when
        /// the slot turns free or ready to open.
        /// </summary>
        private Action _onDispose;
        private SlotState state;

        /// <summary>
        /// Set to true for a free or ready-to-open slot and false for the occupied and unlocking
        /// looks; the occupied-with-video look leaves it unchanged.
        /// </summary>
        bool isFree;
        [SerializeField]
        private Ease easeCurve;
        /// <summary>
        /// Counts per-second events while the slot is ready to open and wraps back to 0 at
        /// TimeToShake.
        /// </summary>
        int currentSakeTime = 0;

        [SerializeField]
        private int TimeToShake = 4;
        [SerializeField]
        private int ShakePower = 25;
        [SerializeField]
        private Image signal;
        private bool animatingSignal = false;

        public ChestModel Model { get; private set; }

        public string ChestSlotIndex { get; set; }


        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Can be called any number of times; after the first call it does nothing.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized) return;
            IsInitialized = true;
        }

        /// <summary>
        /// Reads the signal's position, so the serialized signal reference must already be assigned
        /// when injection runs.
        /// </summary>
        [Inject]
        public void InjectDependencies(ZombiesWarChestSystem chestSystem, ServerTimeController serverTimeController,  GachaSystem gachaSystem, IAssetProvider assetProvider, IMessageBus messageBus, ZombiesWarMenuProvider menuController, UserResourcesController resourceController, VideoAdSystem _videoAdSystem)
        {
            _chestSystem = chestSystem;
            _timeController = serverTimeController;
            _assetProvider = assetProvider;
            _messageBus = messageBus;
            _menuProvider = menuController;
            _gachaSystem = gachaSystem;
            _resourceController = resourceController;
            this._videoAdSystem = _videoAdSystem;
            signalStartPosition = signal.transform.position;

        }

        public void SetAnOpenedChest(bool openedChest)
        {
            thereIsAnOpenedChest = openedChest;
        }
        public SlotState State
        {
            get { return this.state; }
            private set { this.state = value; }
        }
        /// <summary>
        /// Compares the template id for an exact match, whereas IsVideoChest looks for the text
        /// inside data.templateId.
        /// </summary>
        public bool Is1Hour()
        {
            return Model.template.id.Equals("BASIC_BOX");
        }
        public void SetOnDisposeCallback(Action onDispose)
        {
            _onDispose = onDispose;
        }
        protected override void Show(ChestModel model)
        {
            // The previous model may have been unlocking, so its timer is detached before the new
            // model is shown.
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            _speedUpMarker.SetActive(false);
            _speedUpLabels.SetActive(false);
            _timeMarker.SetActive(false);
            _animatedTimeMarker.SetActive(false);
            _timerLabel.gameObject.SetActive(false);
            _readyMarker.SetActive(false);
            _readyMarkerLabel.gameObject.SetActive(false);
            CleanArrow();
            Initialize();
            Model = model;
            // Clearing first keeps exactly one click listener however often Show runs;
            // SetSlotAsFree removes it again for an empty slot.
            _chestButton.onClick.RemoveAllListeners();
            _chestButton.onClick.AddListener(ShowInfoChestPopup);
            if (model == null)
            {
                Debug.Log("#chest widget# ");
                SetSlotAsFree();
                state = SlotState.free;
                return;
            }
            // The ready check wins over the opening flag: an opening chest whose finish time has
            // passed goes to the ready-to-open branch.
            if (model.data.isOpening && !_chestSystem.IsReadyToBeOpened(model))
            {
                if (this.IsVideoChest(model))
                {
                    SetSlotAsUnlockingWithVideo(model);
                    // Show sets state after the call, so this value replaces the unlocking state
                    // that SetSlotAsUnlockingWithVideo assigns.
                    state = SlotState.free;
                }
                else
                {
                    Debug.Log($"#chest widget# id = {model.Id} is opening. So timer up");
                    SetSlotAsUnlocking(model);
                    state = SlotState.unlocking;
                }
            }

            else if (_chestSystem.IsReadyToBeOpened(model))
            {
                Debug.Log($"#chest widget# id = {model.Id} is prepared to be opened");
                SetSlotAsPreparedToOpen(model);
                state = SlotState.preparedToOpen;
            }
            else if (this.IsVideoChest(model))
            {
                SetSlotAsOcuppiedWithVideo(model);
                state = SlotState.occupied;
            }
            else
            {
                Debug.Log($"#chest widget# id = {model.Id} is occupied but has not started");
                SetSlotAsOccupied(model);
                state = SlotState.occupied;
            }
        }
        public void Animate()
        {
            _animation.Play();
        }

        /// <summary>
        /// Needs Model to be set, since the key is the model's Id.
        /// </summary>
        public void RemovePlayerPrefKey()
        {
            PlayerPrefs.DeleteKey(Model.Id);
        }
        public bool IsFree => isFree;

        /// <summary>
        /// Resets animatingSignal so a later SetSignal can start the arrow animation again.
        /// </summary>
        private void CleanArrow()
        {
            animatingSignal = false;
            signal.DOKill();
            signal.gameObject.SetActive(false);
        }
        [Obsolete("This state is no longer available")]
        public void SetSlotAsFree()
        {
            CleanArrow();
            if (_onDispose != null)
            {
                _onDispose();
            }
            isFree = true;
            state = SlotState.free;
            transform.DOKill();
            _chestButton.onClick.RemoveAllListeners();
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
        }
        private void SetSlotAsOccupied(ChestModel model)
        {
            CleanArrow();
            isFree = false;
            state = SlotState.occupied;

            SetImageDifficulty(model.Zone);

            _speedUpMarker.SetActive(false);
            _speedUpLabels.SetActive(false);
            _timeMarker.SetActive(true);
            _animatedTimeMarker.SetActive(false);
            _timerLabel.gameObject.SetActive(true);
            _readyMarker.SetActive(false);
            _readyMarkerLabel.gameObject.SetActive(false);
            transform.DOKill();

            // Shows the template's full opening time, since this chest has not started its
            // countdown.
            _timerLabel.text = model.template.time_to_open.ToShortReadableTime(-1, TIME_UNIT.H, TIME_UNIT.M);
            string[] components = model.data.arena.Split('_');

            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
        }

        private void SetSlotAsUnlocking(ChestModel model)
        {
            CleanArrow();
            isFree = false;
            state = SlotState.unlocking;

            SetImageDifficulty(model.Zone);

            _speedUpMarker.SetActive(true);
            _speedUpLabels.SetActive(true);
            _timeMarker.SetActive(false);
            _animatedTimeMarker.SetActive(true);
            _timerLabel.gameObject.SetActive(true);
            _readyMarker.SetActive(false);
            _readyMarkerLabel.gameObject.SetActive(false);
            transform.DOKill();
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            _messageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            // Called at once so the label is filled now and not one second later; if the finish
            // time has already passed, this switches straight to ready to open.
            RefreshTimer(null);
            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.ARMORY_BUTTON));
        }

        private void SetSlotAsOcuppiedWithVideo(ChestModel model)
        {
            this.CleanArrow();
            this.state = SlotState.occupied;

            this.SetImageDifficulty(model.Zone);

            this._speedUpMarker.SetActive(false);
            this._speedUpLabels.SetActive(false);
            this._timeMarker.SetActive(false);
            this._animatedTimeMarker.SetActive(false);
            this._timerLabel.gameObject.SetActive(false);
            this._readyMarker.SetActive(true);
            this._readyMarkerLabel.gameObject.SetActive(true);
            this.transform.DOKill();
            _readyMarkerLabel.text = LocalizationSystem.Localize("UI_WATCH_VIDEO");

            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
        }

        private void SetSlotAsUnlockingWithVideo(ChestModel model)
        {
            this.CleanArrow();
            this.isFree = false;
            this.state = SlotState.unlocking;

            this.SetImageDifficulty(model.Zone);

            this._speedUpMarker.SetActive(false);
            this._speedUpLabels.SetActive(false);
            this._timeMarker.SetActive(false);
            this._animatedTimeMarker.SetActive(false);
            this._timerLabel.gameObject.SetActive(false);
            this._readyMarker.SetActive(true);
            this._readyMarkerLabel.gameObject.SetActive(true);
            this.transform.DOKill();
            _readyMarkerLabel.text = LocalizationSystem.Localize("UI_WATCH_VIDEO");
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.ARMORY_BUTTON));
        }

        private void SetSlotAsPreparedToOpen(ChestModel model)
        {
            CleanArrow();
            state = SlotState.preparedToOpen;
            // The slot reports IsFree and runs _onDispose here even though it still holds a chest,
            // then asks the chest system to refresh its free trucks.
            isFree = true;
            if (_onDispose != null)
            {
                _onDispose();
            }
            _chestSystem.RefreshFreeTrucks();
            SetImageDifficulty(model.Zone);
            _speedUpMarker.SetActive(false);
            _speedUpLabels.SetActive(false);
            _timeMarker.SetActive(false);
            _animatedTimeMarker.SetActive(false);
            _timerLabel.gameObject.SetActive(false);
            _readyMarker.SetActive(true);
            _readyMarkerLabel.gameObject.SetActive(true);
            // The scale goes back to 1 before the old tween is killed, so the endless 1 to 1.1
            // yoyo, 0.5 s each way, always starts from normal size.
            transform.localScale = Vector2.one;
            transform.DOKill();
            transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            // Event chests show the ATTACK text and all others show UI_LOOT.
            string loca = model.IsEvent ? "ATTACK" : "UI_LOOT";
            _readyMarkerLabel.text = LocalizationSystem.Localize(loca); ;
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            // Removing Sake before adding it keeps it from being registered twice when this method
            // runs again.
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            _messageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(Sake);
            bus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.MAIN_BUTTONS));
        }

        public void ShowInfoChestPopup()
        {
            // The result is cast with 'as', so if the menu returned isn't an InfoChestPopup, popup
            // is null and Setup throws.
            InfoChestPopup popup = _menuProvider.TransitionTo(ZombiesWarMenuProvider.MenuType.InfoChestPopup, true, false) as InfoChestPopup;
            popup.Setup(this.Model, ChestSlotIndex);
        }
        private void Sake(IMessageBusEvent obj)
        {
            // With TimeToShake 4 the counter goes 1, 2, 3 and then back to 0 on the fourth second.
            currentSakeTime++;
            if (currentSakeTime >= TimeToShake)
            {
                currentSakeTime = 0;
            }
        }
        private void RefreshTimer(IMessageBusEvent busEvent)
        {
            // Example: with the finish time 90 s after server time, the label shows 90 s and the
            // gem price is read for that chest; at zero or below the slot switches state, which
            // also unsubscribes this handler.
            TimeSpan timeLeft = Model.data.finishOpenTime - _timeController.GetServerTime();
            // Passed by ref to the price lookup; this method doesn't read it afterwards.
            TimeSpan secondsUntilReady = default(TimeSpan);
            if (timeLeft.TotalSeconds <= 0)
            {
                SetSlotAsPreparedToOpen(Model);
            }
            else
            {
                _gemsText.text = _chestSystem.GetOpenInstantlyPriceQuantity(Model, ref secondsUntilReady).ToString();
                _timerLabel.text = timeLeft.ToShortReadableTime();
            }
        }
        private void SetImageDifficulty(int zone)
        {
            // The sprite is looked up by name, e.g. zone 3 loads "tack_3".
            _tackImage.sprite = _assetProvider.ProvideResourceByName<Sprite>("tack_" + zone);
        }

        private bool IsVideoChest(ChestModel chest)
        {
            // Both must hold, and any template id containing BASIC_BOX matches.
            return this._videoAdSystem.IsVideoAvailable() && chest.data.templateId.Contains("BASIC_BOX");
        }

        public void SetSignal()
        {
            // The guard keeps repeated calls from restarting the loop; only CleanArrow clears the
            // flag.
            if (animatingSignal)
            {
                return;
            }
            animatingSignal = true;
            signal.gameObject.SetActive(true);
            // Passing true completes any running tween first, so the new loop starts from that
            // tween's end point.
            signal.transform.DOKill(true);
            // Moves 1 unit right of the start X and back, 0.5 s each way, looping forever.
            signal.transform.DOMoveX(signalStartPosition.x + 1, 0.5f).SetEase(Ease.InSine).SetLoops(-1, LoopType.Yoyo);
        }
    }
}
