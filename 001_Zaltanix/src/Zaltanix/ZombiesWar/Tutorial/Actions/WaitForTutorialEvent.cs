/*
 * Waits for one tutorial event on the bus of the inspector-assigned TutorialController. It
 * subscribes on entry and finishes when a TutorialMessageEvent carries the chosen MESSAGE_EVENTS
 * value.
 */
using System;
using zaltanix.tutorial;
using Zaltanix.Messaging;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    [ActionCategory("Zaltanix/Tutorial")]
    [Tooltip("Wait for tutorial event")]
    public class WaitForTutorialEvent : FsmStateAction
    {
        public TutorialController tutorialController;
        
        public MESSAGE_EVENTS tutorialEvent;
        
        public override void OnEnter()
        {
            tutorialController.bus.Subscribe<TutorialMessageEvent>(OnEventReceived);
        }

        private void OnEventReceived(IMessageBusEvent data)
        {
            // Other event values are ignored and the subscription stays in place.
            if (((TutorialMessageEvent) data).messageEvent != tutorialEvent)
                return;
            // Unsubscribes only on a match, just before finishing, so a repeat of the same event
            // cannot call Finish again.
            tutorialController.bus.UnSubscribe<TutorialMessageEvent>(OnEventReceived);
            Finish();
        }
    }
}
