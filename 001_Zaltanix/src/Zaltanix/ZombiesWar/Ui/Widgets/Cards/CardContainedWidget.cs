/*
 * Displays a reward card: the rarity chooses both the card sprite, loaded by resource name, and
 * the localized label key, and the count string fills that label's format placeholder. Initialize
 * only sets a one-time flag, so Set can be called at any time and any number of times to refresh
 * the display.
 */
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Utils.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Cards
{

    public class CardContainedWidget : MonoBehaviour, IInitializable
    {
        [SerializeField] private Image _card;
        [SerializeField] private TextMeshProUGUI _cardTypeLabel;
        [Inject] private IAssetProvider _assetProvider;

        private bool _isInitialized;

        public bool IsInitialized => _isInitialized;

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }
            _isInitialized = true;
        }

        public void Set(ERarity eRarity, string cardsValue)
        {
            var str = eRarity.ToString();
            _card.sprite = _assetProvider.ProvideResourceByName<Sprite>($"gacha_{str.ToLowerInvariant()}_item");
            var cards = 0;
            var cardTitle = LocalizationSystem.Localize($"UI_{str.ToUpperInvariant()}_CARDS", LocalizationSystem.ECategory.UI);
            // The plural key is the default. Only a count that parses exactly to 1 switches to the
            // singular key, so text such as "x1" or an empty string keeps the plural form. The raw
            // string, not the parsed number, is what gets formatted into the label.
            if (int.TryParse(cardsValue, out cards) && cards == 1)
            {
                cardTitle = LocalizationSystem.Localize($"UI_{str.ToUpperInvariant()}_CARD", LocalizationSystem.ECategory.UI);
            }
            _cardTypeLabel.text = string.Format(cardTitle, cardsValue);
        }
    }
}
