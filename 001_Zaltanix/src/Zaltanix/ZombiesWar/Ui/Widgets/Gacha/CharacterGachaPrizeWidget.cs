/*
 * Shows one character prize from a gacha roll as a card that starts face down. The MVC base calls
 * Show with the model, which fills the name, the amount won and the new marker and then hides the
 * content; the gacha menu later calls Reveal. Any tap, revealed or not, posts a
 * GachaPrizeWidgetCardClickedEvent on the message bus for the menu to handle.
 */
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using Zaltanix.ZombiesWar.Utils.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
    /// <summary>
    /// A won card: its name, the fragments won and whether it is new, face down until revealed; a
    /// tap asks the gacha menu for the next card.
    /// </summary>
    public class CharacterGachaPrizeWidget : View<GachaPrizeModel>, IGachaPrizeWidget, IPointerClickHandler
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private GameObject _newMarker;
        [SerializeField] private TextMeshProUGUI _nameLabel, _amountLabel;

        [Inject] private IMessageBus _messageBus;

        /// <summary>
        /// Narrows the base model to the character prize type. The cast throws for any other kind
        /// of prize model.
        /// </summary>
        public new CharacterGachaPrizeModel Model
        {
            get { return (CharacterGachaPrizeModel)base.Model; }
        }

        public ERarity Rarity
        {
            get { return Model.Rarity; }
        }

        public bool IsRevealed { get; private set; }

        protected override void Show(GachaPrizeModel model)
        {
            // Names are looked up as "CH_" plus the template id in the Characters sheet, so
            // template 12 gives the key CH_12.
            _nameLabel.text = LocalizationSystem.Localize("CH_" + Model.TemplateId, LocalizationSystem.ECategory.Characters);
            // The amount is shown with a leading plus sign.
            _amountLabel.text = "+" + Model.AmountDelta.ToDotSeparated();
            _newMarker.SetActive(Model.IsNew);
            // Each new model starts face down, so a reused widget does not keep its earlier reveal
            // state.
            Hide();
        }

        public void Hide()
        {
            IsRevealed = false;
            _content.SetActive(false);
        }

        public void Reveal()
        {
            IsRevealed = true;
            _content.SetActive(true);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The widget only reports the tap; revealing or moving on is up to whoever listens on
            // the bus.
            _messageBus.Notify(new GachaPrizeWidgetCardClickedEvent(this));
        }
    }
}
