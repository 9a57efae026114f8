/*
 * Shows one level of a chapter as a toggle in a level list. It numbers the level, shows its
 * localized name or a locked label, tints every IColorable under it by state, and shows a
 * first-time reward tab when one applies. Initialize must run before AssociateWith, because
 * painting walks the _colorables array that Initialize fills. AssociateWith then binds the chapter
 * and level and refreshes labels, colour and reward from ChaptersSystem progress. Each toggle
 * change repaints the button and raises OnSelected or OnDeselected with this button; Dispose
 * unhooks the toggle and drops all subscribers.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Behaviours.Color;
using Zaltanix.ZombiesWar.Utils.Localization;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombieWar.Game.Model;
using ZombiesWar.Systems;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    [RequireComponent(typeof(Toggle))]
    public class LevelButton : MonoBehaviour, global::Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, IDisposable, Zenject.IInitializable
    {
        [System.Serializable]
        public struct ResourceRewardSetting
        {
            public string Resource;
            public Sprite Icon;
            public Color TabColor;
            public bool ShowParticles;
        }

        #region Parameters

        [Header("Parameters")]
        [SerializeField] private Color _playableColor;
        [SerializeField] private Color _notPlayableColor;
        [SerializeField] private Color _selectedColor;
        [SerializeField] private Color _completedColor;
        [SerializeField] private ResourceRewardSetting[] _rewardsSettings;

        #endregion Parameters

        #region References

        [Header("References")]
        [SerializeField] private Toggle _toggle;
        [SerializeField] private TextMeshProUGUI _indexLabel;
        [SerializeField] private LocalizedLabel _nameLabel;
        [SerializeField] private Image _rewardContainer;
        [SerializeField] private Image _rewardIcon;
        [SerializeField] private TextMeshProUGUI _rewardLabel;
        [SerializeField] private ParticleSystem _particles;

        #endregion References

        #region Properties

        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Goes straight through to the Toggle, so assigning a different value runs OnToggleCanged
        /// and raises the matching selection event.
        /// </summary>
        public bool IsSelected
        {
            get => _toggle.isOn;
            set => _toggle.isOn = value;
        }

        public ChapterStaticModel Chapter { get; private set; }

        public int Level { get; private set; }

        #endregion Properties

        #region Events

        /// <summary>
        /// Public delegate fields that callers extend with +=; Dispose sets both to null, so every
        /// subscriber is dropped at once.
        /// </summary>
        public Action<LevelButton> OnSelected;

        public Action<LevelButton> OnDeselected;

        #endregion Events

        #region Fields

        private ChaptersSystem _chaptersSystem;
        private IAssetProvider _assetProvider;
        private IColorable[] _colorables;

        #endregion Fields

        #region Dependency Injections

        [Inject]
        public void InjectDependencies(ChaptersSystem chaptersSystem, IAssetProvider assetProvider)
        {
            _chaptersSystem = chaptersSystem;
            _assetProvider = assetProvider;
        }

        #endregion Dependency Injections

        #region Methods

        public void Initialize()
        {
            // The guard makes repeated calls harmless, so the toggle listener is added only once
            // however many callers initialize the button.
            if (IsInitialized)
                return;

            _toggle.onValueChanged.AddListener(OnToggleCanged);

            // Collects IColorable components on this object and all its children once; Paint
            // reuses this array on every state change.
            _colorables = GetComponentsInChildren<IColorable>();
            foreach (IColorable colorable in _colorables)
            {
                colorable.Initialize();
            }

            IsInitialized = true;
        }

        public void Dispose()
        {
            if (!IsInitialized)
                return;

            _toggle.onValueChanged.RemoveListener(OnToggleCanged);
            OnSelected = null;
            OnDeselected = null;

            IsInitialized = false;
        }

        public void AssociateWith(ChapterStaticModel chapter, int level, ToggleGroup group)
        {
            Chapter = chapter;
            Level = level;

            // Joining the shared ToggleGroup lets the group switch the other level buttons off
            // when this one turns on.
            _toggle.group = group;

            RefreshLabels(chapter, level);
            // Always paints the unselected state here; the selected colour is only applied when
            // the toggle value changes.
            RefreshColor(false);
            RefreshReward(chapter, level);
        }

        private void RefreshReward(ChapterStaticModel chapter, int level)
        {
            ChapterStaticModel.Level levelData = chapter.GetLevel(level);
            int rewardAmount = levelData.FirstTimeRewardAmount;
            // The tab shows only for levels not yet completed whose reward amount is above zero; a
            // completed level or an amount of 0 hides it.
            bool showReward = !_chaptersSystem.IsCompleted(chapter.Id, level) && rewardAmount > 0;

            if (showReward)
            {
                // If no inspector entry matches, this is a default setting: null Icon, colour
                // (0,0,0,0) and ShowParticles false, so the particles are stopped.
                ResourceRewardSetting setting = FindSetting(levelData.FirstTimeRewardResource);

                _rewardContainer.gameObject.SetActive(true);

                Sprite icon = _assetProvider.ProvideResourceByName<Sprite>(levelData.FirstTimeRewardResource);
                _rewardContainer.color = setting.TabColor;
                _rewardIcon.sprite = setting.Icon;
                _rewardLabel.text = rewardAmount.ToDotSeparated();

                if (setting.ShowParticles)
                    _particles.Play();
                else
                    _particles.Stop();
            }
            else
                _rewardContainer.gameObject.SetActive(false);
        }

        private void RefreshLabels(ChapterStaticModel chapter, int level)
        {
            ChapterStaticModel.Level levelData = chapter.GetLevel(level);
            // Levels are zero-based internally, so level 0 is labelled "1".
            _indexLabel.text = (level + 1).ToString();

            // The real name is shown only once every earlier level in the chapter is completed;
            // otherwise the fixed locked key is localized instead.
            if (_chaptersSystem.HasCompletedPreviousLevels(chapter.Id, level))
                _nameLabel.key = levelData.Id;
            else
                _nameLabel.key = "LOCKED_CHAPTER";
            _nameLabel.Localize();
        }

        private void OnToggleCanged(bool value)
        {
            // Repaints before raising the event, so listeners see the new colour already applied.
            RefreshColor(value);

            if (value)
            {
                if (OnSelected != null)
                    OnSelected(this);
            }
            else
            {
                if (OnDeselected != null)
                    OnDeselected(this);
            }
        }

        private void RefreshColor(bool isSelected)
        {
            // Selection wins over progress. Otherwise completed beats playable, and playable (all
            // previous levels done) beats not playable.
            if (isSelected)
                Paint(_selectedColor);
            else
            {
                if (_chaptersSystem.IsCompleted(Chapter.Id, Level))
                    Paint(_completedColor);
                else if (_chaptersSystem.HasCompletedPreviousLevels(Chapter.Id, Level))
                    Paint(_playableColor);
                else
                    Paint(_notPlayableColor);
            }
        }

        private void Paint(Color color)
        {
            foreach (IColorable colorable in _colorables)
            {
                colorable.Paint(color);
            }
        }

        private ResourceRewardSetting FindSetting(string resource)
        {
            // Linear search that returns the first entry whose Resource equals the name exactly,
            // so later duplicates are never used.
            foreach (ResourceRewardSetting setting in _rewardsSettings)
            {
                if (setting.Resource == resource)
                    return setting;
            }
            return default;
        }

        #endregion Methods
    }
}
