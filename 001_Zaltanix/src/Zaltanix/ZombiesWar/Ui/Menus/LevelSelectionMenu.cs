/*
 * Drives the level list screen for one chapter. AssociateWith must set the chapter before the menu
 * is shown, because DoShow reads it straight away. DoShow wires the buttons, fills a pooled
 * LevelButton per level, selects and scrolls to the player's progress level, and sends a tutorial
 * message after a short delay. Selecting a button routes through SelectLevel, which keeps a single
 * button on, updates LevelInfoWidget and shows Play only for unlocked levels. Play checks "lives"
 * against the level's fuel cost before starting it; DoHide unwires buttons and returns all level
 * buttons to the pool.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Controllers.User;
using Zaltanix.ZombiesWar.Utils.Localization;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombieWar.Game.Model;
using ZombiesWar.Systems;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class LevelSelectionMenu : ZombiesWarBasicMenu
    {
        #region Dependencies

        private ChaptersSystem _chaptersSystem;
        private UserResourcesController _resourcesController;
        private IAssetProvider _assetProvider;
        private IMessageBus _messageBus;

        #endregion Dependencies

        #region Buttons

        [Header("Buttons")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _playButton;
        [SerializeField] private Button _squadButton;

        #endregion Buttons

        #region References

        [Header("References")]
        [SerializeField] private LocalizedLabel _chapterLabel;
        [SerializeField] private ObjectPool _levelPool;
        [SerializeField] private LevelInfoWidget _levelInfoWidget;
        [SerializeField] private ToggleGroup _toggleGroup;
        [SerializeField] private ScrollRect _scroll;
        [SerializeField] private Image _rewardIcon;
        [SerializeField] private TextMeshProUGUI _rewardAmountLabel;



        #endregion References

        #region Fields

        private int _chapterSelected;
        private int _chapterDifficultySelected;
        private ChapterStaticModel _chapter;
        /// <summary>
        /// Zero-based index of the current level, set only by SelectLevel; OnPlayButtonClicked
        /// reads it.
        /// </summary>
        private int _selectedLevel;

        /// <summary>
        /// Holds the pooled buttons in level order, so index i is level i; DoHide clears it along
        /// with the pool.
        /// </summary>
        private List<LevelButton> _levelWidgets;

        #endregion Fields

        #region Dependency Injections

        [Inject]
        public void InjectDependencies(ChaptersSystem chaptersSystem, UserResourcesController resourcesController, IAssetProvider assetProvider, IMessageBus messageBus)
        {
            _chaptersSystem = chaptersSystem;
            _resourcesController = resourcesController;
            _assetProvider = assetProvider;
            _messageBus = messageBus;
        }

        #endregion Dependency Injections

        #region Methods

        protected override void DoInitialize()
        {
            base.DoInitialize();

            // Created once here and reused on every show, being cleared in DoHide.
            _levelWidgets = new List<LevelButton>();
        }

        protected override void DoShow()
        {
            base.DoShow();

            _playButton.onClick.AddListener(OnPlayButtonClicked);
            _squadButton.onClick.AddListener(OnSquadButtonClicked);
            _closeButton.onClick.AddListener(OnCloseButtonClicked);

            RefreshChapterLabels(_chapter);
            RefreshChapterLevels(_chapter);
            RefreshReward(_chapter);

            // Progress is read again here, after RefreshChapterLevels has already selected it, so
            // that FocusOnLevel can scroll to it as well.
            int progress = _chaptersSystem.CalculateChapterProgres(_chapter.Id);
            FocusOnLevel(progress);

            StartCoroutine(WaitAndSendEvent());
        }

        private IEnumerator WaitAndSendEvent()
        {
            // Delays the tutorial message by 0.6 seconds; the coroutine runs on this menu, so it
            // stops if the object is deactivated first.
            yield return new WaitForSeconds(0.6f);
            _messageBus.Notify(new zaltanix.tutorial.TutorialMessageEvent(zaltanix.tutorial.MESSAGE_EVENTS.SHOW_LEVEL_BUTTON));
        }

        private void FocusOnLevel(int currentLevel)
        {
            // Clamps progress into the valid index range, e.g. progress 10 in a 10-level chapter
            // becomes 9.
            currentLevel = Mathf.Clamp(currentLevel, 0, _chapter.LevelsCount - 1);

            // Scroll position is the fraction of the list above the level, inverted because 1 is
            // the top: level 3 of 10 gives 0.3, so the position is 0.7.
            var focusPlace = (float)currentLevel / _chapter.LevelsCount;
            _scroll.verticalNormalizedPosition = 1f - focusPlace;
            _levelWidgets[currentLevel].IsSelected = true;
        }

        protected override void DoHide()
        {
            base.DoHide();
            _playButton.onClick.RemoveListener(OnPlayButtonClicked);
            _squadButton.onClick.RemoveListener(OnSquadButtonClicked);
            _closeButton.onClick.RemoveListener(OnCloseButtonClicked);

            // Buttons go back to the pool, and the list is emptied so the next DoShow rebuilds it
            // from scratch.
            _levelPool.FreeAll();
            _levelWidgets.Clear();
        }

        private void GoToSquadSelection()
        {
            MenuProvider.TransitionTo(
                ZombiesWarMenuProvider.MenuType.SquadMenu,
                shouldAddToStack: true,
                shouldCleanStack: false);
        }

        public void AssociateWith(string chapterId)
        {
            var chapter = _chaptersSystem.FindChapter(chapterId);
            // Unknown ids are logged and ignored, leaving the previously associated chapter in
            // place.
            if (chapter == null)
            {
                Debug.Log($"#Chapters# Unable to show levels for chapter {chapterId}. Unknown chapter.");
                return;
            }

            _chapter = chapter;
        }

        private void RefreshReward(ChapterStaticModel chapter)
        {
            Sprite icon = _assetProvider.ProvideResourceByName<Sprite>(chapter.CompleteRewardResource);
            int amount = chapter.CompleteRewardAmount;

            _rewardIcon.sprite = icon;
            _rewardAmountLabel.text = amount.ToDotSeparated();
        }

        private void RefreshChapterLevels(ChapterStaticModel chapter)
        {
            for (int i = 0; i < chapter.LevelsCount; i++)
            {
                AddLevel(chapter, i);
            }

            int newSelect = _chaptersSystem.CalculateChapterProgres(chapter.Id);
            SelectLevel(newSelect);
        }

        public void SelectLevel(int level)
        {
            // Out-of-range indices are ignored, leaving the current selection and info panel
            // unchanged.
            if (level < 0)
                return;

            if (level >= _levelWidgets.Count)
                return;

            _selectedLevel = level;

            for (int i = 0; i < _levelWidgets.Count; i++)
            {
                // Turning a button on raises its OnSelected, which calls back into this method
                // with the same index; on that nested pass the toggle is already on, so no further
                // event fires.
                _levelWidgets[i].IsSelected = (i == level);
            }

            _levelInfoWidget.ShowLevel(_chapter, _selectedLevel);
            // Play is offered only when every earlier level is completed, matching the lock shown
            // on the button and in the info panel.
            _playButton.gameObject.SetActive(_chaptersSystem.HasCompletedPreviousLevels(_chapter.Id, level));
        }

        public void PlayLevel(int level)
        {
            _chaptersSystem.Play(_chapter.Id, level);

            // The tutorial message is sent before Hide, while the menu is still shown.
            _messageBus.Notify(new zaltanix.tutorial.TutorialMessageEvent(zaltanix.tutorial.MESSAGE_EVENTS.SHOW_LEVEL_MENU));

            Hide();
        }

        public void RefreshChapterLabels(ChapterStaticModel chapter)
        {
            _chapterLabel.key = chapter.Id;
            _chapterLabel.Localize();
        }

        private void AddLevel(ChapterStaticModel chapter, int level)
        {
            LevelButton widget = _levelPool.Provide<LevelButton>();
            widget.Initialize();
            widget.AssociateWith(chapter, level, _toggleGroup);
            // Only selection is forwarded; deselection needs no handling because SelectLevel sets
            // every button's state itself.
            widget.OnSelected += OnLevelButtonSelected;

            _levelWidgets.Add(widget);
        }

        private void OnLevelButtonSelected(LevelButton levelButton)
        {
            SelectLevel(levelButton.Level);
        }

        #endregion Methods

        #region Button Clicks

        public void OnPlayButtonClicked()
        {
            var level = _chapter.GetLevel(_selectedLevel);
            int lives = _resourcesController.Get("lives");
            int requiredAmount = level.FuelCost;

            // When lives are short of the fuel cost, the amount passed to CheckResource becomes
            // whatever CalculateMinConversionAmount returns for that cost.
            if (lives < requiredAmount)
                requiredAmount = _resourcesController.CalculateMinConversionAmount("lives", level.FuelCost);

            // The level starts only from the success callback. It replays the level stored in
            // _selectedLevel when the callback runs; on error the menu simply stays open.
            _resourcesController.CheckResource("lives", requiredAmount,

                successCallback: () =>
                {
                    PlayLevel(_selectedLevel);
                }, errorCallback: () =>
                {
                    // Do nothing user should continue in the same.
                });
        }

        private void OnCloseButtonClicked()
        {
            GoToLastMainMenu();
        }

        private void OnSquadButtonClicked()
        {
            GoToSquadSelection();
        }

        #endregion Button Clicks
    }
}
