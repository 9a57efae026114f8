/*
 * Fills the detail panel for one chosen level of a chapter. ShowLevel localizes the level's title
 * and description, or fixed locked texts while earlier levels are incomplete, and writes gold
 * reward and fuel cost. It shows the first-time reward (icon from the asset provider, amount) only
 * for an unfinished level with a positive amount. ChaptersSystem and IAssetProvider come from
 * injection and must be set before ShowLevel runs.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.ZombiesWar.Utils.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zaltanix.ZombieWar.Game.Model;
using ZombiesWar.Systems;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    public class LevelInfoWidget : MonoBehaviour
    {
        #region References

        [Header("References")]
        [SerializeField] private LocalizedLabel _titleLabel;
        [SerializeField] private LocalizedLabel _descriptionLabel;
        [SerializeField] private TextMeshProUGUI _goldRewardLabel;
        [SerializeField] private TextMeshProUGUI _fuelCostLabel;
        [SerializeField] private GameObject _additionalRewardContainer;
        [SerializeField] private Image _additionalRewardIcon;
        [SerializeField] private TextMeshProUGUI _additionalRewarLabel;

        #endregion References

        #region Dependencies

        /// <summary>
        /// Protected so subclasses can read progress, while only InjectDependencies can set them.
        /// </summary>
        protected ChaptersSystem ChaptersSystem { get; private set; }

        protected IAssetProvider AssetProvider { get; private set; }

        #endregion Dependencies

        #region Dependencies injections

        [Inject]
        public void InjectDependencies(ChaptersSystem chaptersSystem, IAssetProvider assetProvider)
        {
            ChaptersSystem = chaptersSystem;
            AssetProvider = assetProvider;
        }

        #endregion Dependencies injections

        #region

        /// <summary>
        /// Looks the level up twice, once in each refresh, and keeps nothing between calls, so it
        /// can be called again at any time to switch levels.
        /// </summary>
        public void ShowLevel(ChapterStaticModel chapter, int level)
        {
            RefreshLabels(chapter, level);
            RefreshRewards(chapter, level);
        }

        private void RefreshLabels(ChapterStaticModel chapter, int level)
        {
            var model = chapter.GetLevel(level);

            // A level counts as unlocked when all earlier levels in the chapter are completed; the
            // same test drives the play button in the selection menu.
            if (ChaptersSystem.HasCompletedPreviousLevels(chapter.Id, level))
            {
                _titleLabel.key = model.Id;
                // The description key is derived from the level id, e.g. id "LEVEL_3" gives
                // "LEVEL_3_DESCRIPTION".
                _descriptionLabel.key = $"{model.Id}_DESCRIPTION";
            }
            else
            {
                _titleLabel.key = "LOCKED_CHAPTER";
                _descriptionLabel.key = "LOCKED_CHAPTER_DESCRIPTION";
            }

            _titleLabel.Localize();
            _descriptionLabel.Localize();
        }

        private void RefreshRewards(ChapterStaticModel chapter, int level)
        {
            var model = chapter.GetLevel(level);

            // Gold and fuel are written for every level, locked or not; only the first-time reward
            // below depends on progress.
            _goldRewardLabel.text = model.GoldReward.ToDotSeparated();
            _fuelCostLabel.text = model.FuelCost.ToString();

            // The extra reward is hidden once the level is completed or when its amount is 0 or
            // less.
            bool isRewardActive = !ChaptersSystem.IsCompleted(chapter.Id, level) && model.FirstTimeRewardAmount > 0;

            if (isRewardActive)
            {
                _additionalRewardContainer.SetActive(true);

                // The icon sprite is looked up by the resource's own name, so each reward resource
                // needs an asset of the same name.
                Sprite icon = AssetProvider.ProvideResourceByName<Sprite>(model.FirstTimeRewardResource);
                _additionalRewardIcon.sprite = icon;
                _additionalRewarLabel.text = model.FirstTimeRewardAmount.ToDotSeparated();
            }
            else
            {
                _additionalRewardContainer.SetActive(false);
            }
        }

        #endregion
    }
}
