/*
 * A level entry in a chapter list. Setup fills the label, unlocked state, toggle group and an
 * optional time-limited reward, and the toggle state then sets colors and layout and reports the
 * level index through the callback. While the reward is shown, the widget listens to the message
 * bus's per-second server-time event to count down to _endTime. When the time runs out it hides
 * the reward and unsubscribes. InjectDependencies has to run before Setup, because Setup uses the
 * asset provider and the message bus.
 */
using Zaltanix.Messaging;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Zaltanix.Core.Game.AssetsProviders;
using zaltanix.coreserver.controllers;
using Zaltanix.ZombiesWar.Utils.Localization;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using DG.Tweening;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class ChapterLevelWidget : MonoBehaviour, IDisposable
    {
        //Dependency injection
        private IAssetProvider _assetProvider = default;
        private IMessageBus _messageBus = default;
        private ServerTimeController _timeController = default;


        [SerializeField] private TextMeshProUGUI _levelName = default;
        [SerializeField] private Image _backgroundImage = default;

        [SerializeField] private GameObject _timeLimitedReward = default;
        [SerializeField] private RectTransform _timeLimitedRewardTransform = default;
        [SerializeField] private RectTransform _backgroundTransform = default;
        [SerializeField] private Image _timeLimitedResourceImage = default;
        [SerializeField] private TextMeshProUGUI _timeLimitedTimeLabel = default;

        [SerializeField] private Toggle _toggle = default;
        [Header("Selected colors")]
        [SerializeField] private ColorBlock _selectedColors = default;

        [Header("Unselected colors")]
        [SerializeField] private ColorBlock _unselectedColors = default;

        private DateTime _endTime = default;

        //Event triggers
        private Action<int> _onLevelSelected = default;

        private int _index = default;

        //Dependency injection
        [Inject]
        public void InjectDependencies(ServerTimeController serverTimeController, IAssetProvider assetProvider,IMessageBus messageBus)
        {
            _timeController = serverTimeController;
            _assetProvider = assetProvider;
            _messageBus = messageBus;
        }

        //Setup
        public void Setup(int index, string levelKey, ToggleGroup group, bool isUnlocked, Action<int> onLevelSelected, bool showTimeLimitedReward, string resourceReward, DateTime endTime)
        {
            _index = index;
            _onLevelSelected = onLevelSelected;
            _toggle.group = group;
            // Removing the old listeners first keeps a reused widget from handling one change
            // twice.
            _toggle.onValueChanged.RemoveAllListeners();
            _toggle.onValueChanged.AddListener(OnToggleValueChanged);
            // The label is the index as passed, then the localized name, e.g. "3. " followed by
            // the text for levelKey.
            _levelName.text = index + ". " + LocalizationSystem.Localize(levelKey, LocalizationSystem.ECategory.SinglePlayer);
            _endTime = endTime;
            _toggle.interactable = isUnlocked;

            if (showTimeLimitedReward)
            {
                _timeLimitedReward.SetActive(true);
                _timeLimitedResourceImage.sprite = _assetProvider.ProvideResourceByName<Sprite>(resourceReward);
                StartCountDown();
            }
            else
            {
                _timeLimitedReward.SetActive(false);
                // A reused widget that earlier had a countdown stops refreshing its now hidden
                // label.
                _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            }

            // Setting the group and listeners does not raise onValueChanged, so the current state
            // is applied here. If the toggle is already on, _onLevelSelected fires for this index
            // during Setup.
            OnToggleValueChanged(_toggle.isOn);
        }

        public void Select()
        {
            // This reaches OnToggleValueChanged only through the toggle's listener, so nothing is
            // raised if the toggle was already on.
            _toggle.isOn = true;
        }

        public void Deselect()
        {
            //nothing to do
        }

        private void OnToggleValueChanged(bool isOn)
        {
            // Both states size the background against its parent's width.
            var parentWidth = _backgroundTransform.parent.rectTransform().sizeDelta.x;

            if (isOn)
            {
                _toggle.colors = _selectedColors;
                _levelName.alignment = TextAlignmentOptions.Center;
                // With a parent 600 wide, the selected background spans -40 to 560, 40 in from the
                // right and overhanging the left. Unselected, it is 476 wide with a 124 inset,
                // spanning 0 to 476.
                _backgroundTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 40.0f, parentWidth);
                _timeLimitedRewardTransform.anchoredPosition = new Vector2(0f, 0f);

                if (_onLevelSelected != null) _onLevelSelected(_index);
            }
            else
            {
                _toggle.colors = _unselectedColors;
                _levelName.alignment = TextAlignmentOptions.Left;
                _backgroundTransform.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 124.0f, parentWidth - 124.0f);
                _timeLimitedRewardTransform.anchoredPosition = new Vector2(-95f, 0f);
            }
        }

        private void StartCountDown()
        {
            // Unsubscribing before subscribing keeps repeated Setup calls from stacking handlers
            // on the bus.
            _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            _messageBus.Subscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);

            // The refresh runs once now, so the label is filled without waiting for the first
            // tick. The handler ignores its event argument, so null is passed.
            RefreshTimer(null);
        }

        private void RefreshTimer(IMessageBusEvent obj)
        {
            // For example, an end of 10:00:30 and a server time of 10:00:00 leave 30 seconds. At
            // zero or less, the reward is hidden and the subscription dropped.
            var timeLeft = _endTime - _timeController.GetServerTime();

            if (timeLeft.TotalSeconds <= 0)
            {
                _timeLimitedReward.SetActive(false);
                _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            }
            else
            {
                _timeLimitedTimeLabel.text = timeLeft.ToShortReadableTime();
            }

        }

        public void Dispose()
        {
            // The null check covers Dispose running before injection has supplied the bus.
            if (_messageBus != null)
            {
                _messageBus.UnSubscribe<ServerTimeController.SecondElapsedEvent>(RefreshTimer);
            }
        }
    }
}
