/*
 * A squad slot button that sends each click either to its embedded card widget or to a plain
 * selection callback. SetActions passes the same select callback to this widget and to the card,
 * and UpdateCharacter shows the card, which moves later clicks onto the card path. Initialize has
 * to run first so that the button is wired to OnSquadSlotButtonClick.
 */
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Characters;
using zaltanix.tutorial;

namespace Zaltanix.ZombiesWar.Ui.Widgets.Cards
{
    public class SquadSlotInfoWidget : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        [SerializeField] private CardInfoWidget _cardInfoWidget = default;
        [SerializeField] private Button _slotButton = default;
        public System.Action OnSelected = default;

        private bool _isInitialized = false;

        public CardInfoWidget CardInfoWidget { get { return _cardInfoWidget; } }
        public bool IsInitialized { get { return _isInitialized; } }

        //Setup

        public void Initialize()
        {
            if (IsInitialized)
                return;

            _cardInfoWidget.Initialize();
            // Clearing the listeners before adding one means repeated Initialize calls leave only
            // one click handler.
            _slotButton.onClick.RemoveAllListeners();
            _slotButton.onClick.AddListener(OnSquadSlotButtonClick);
        }

        public void SetActions(System.Action onSelected, System.Action onDeselected)
        {
            OnSelected = onSelected;
            _cardInfoWidget.OnSelected = onSelected;
            _cardInfoWidget.OnDeselected = onDeselected;
        }

        public void OnSquadSlotButtonClick()
        {
            // An active card means the slot holds a character, so the click goes to the card and
            // the tutorial is notified. An empty slot raises OnSelected directly instead.
            if (_cardInfoWidget.CachedGameObject.activeInHierarchy)
            {
                _cardInfoWidget.OnClick();

                //tutorial trigger
                Zaltanix.Messaging.IMessageBus _messageBus = zaltanix.injection.InjectionSystem.Zenject.Resolve<Zaltanix.Messaging.IMessageBus>();
                _messageBus.Notify(new TutorialMessageEvent(MESSAGE_EVENTS.FireSelectedCharacter));
            }
            else
            {
                if (OnSelected != null)
                    OnSelected();
            }
        }

        public void UpdateCharacter(ZombiesWarCharacterModel model)
        {
            // Activating the card here makes the next click take the card branch of
            // OnSquadSlotButtonClick.
            _cardInfoWidget.CachedGameObject.SetActive(true);
            _cardInfoWidget.UpdateCharacter(model);
        }
    }
}
