/*
 * Waits for a specific card to be played. It subscribes to CardPlayedEvent on the injected message
 * bus on entry and unsubscribes on exit. It finishes when the played card's id equals CardId.
 */
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Ui.Widgets.Cards;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using Random = System.Random;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    public class WaitForCardPlay : WaitForEventAction
    {
        public FsmString CardId;

        public override void OnEnter()
        {
            MessageBus.Subscribe<CardWidget.CardPlayedEvent>(OnCardPlayed);
        }

        public override void OnExit()
        {
            MessageBus.UnSubscribe<CardWidget.CardPlayedEvent>(OnCardPlayed);
        }

        private void OnCardPlayed(IMessageBusEvent eventData)
        {
            // Events of other types cast to null and are ignored; plays of other card ids leave
            // the state waiting.
            var cardPlayed = eventData as CardWidget.CardPlayedEvent;
            if (cardPlayed == null)
                return;
            if (cardPlayed.Card.id != CardId.Value)
                return;
            
            Finish();
        }
    }
}
