/*
 * Shows one resource prize from a gacha roll as a card that starts face down. Show fills the
 * amount label and hides the content; Reveal turns the content on. Any tap posts a
 * GachaPrizeWidgetCardClickedEvent on the message bus, leaving the reaction to its listener.
 */
using Zaltanix.Core.Game.Utils.ExtensionMethods;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Gachas.Prizes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Gacha
{
    /// <summary>
    /// A won amount of a resource, face down until revealed; a tap asks the gacha menu for the next
    /// card.
    /// </summary>
    public class ResourceGachaPrizeWidget : View<GachaPrizeModel>, IGachaPrizeWidget, IPointerClickHandler
    {
        [SerializeField] private GameObject _content;
        [SerializeField] private TextMeshProUGUI _amountLabel;

        [Inject] private IMessageBus _messageBus;

        /// <summary>
        /// Narrows the base model to the resource prize type. The cast throws for any other kind of
        /// prize model.
        /// </summary>
        public new ResourceGachaPrizeModel Model
        {
            get { return (ResourceGachaPrizeModel)base.Model; }
        }

        public ERarity Rarity
        {
            get { return Model.Rarity; }
        }

        public bool IsRevealed { get; private set; }

        protected override void Show(GachaPrizeModel model)
        {
            _amountLabel.text = "+" + Model.AmountDelta.ToDotSeparated();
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
            // Posted whether or not the card is revealed.
            _messageBus.Notify(new GachaPrizeWidgetCardClickedEvent(this));
        }
    }
}
