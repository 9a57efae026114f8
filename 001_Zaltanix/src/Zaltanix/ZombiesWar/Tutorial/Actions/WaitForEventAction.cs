/*
 * Base for actions that wait on the message bus: Zenject method injection stores the IMessageBus
 * that subclasses subscribe to in OnEnter and unsubscribe from in OnExit.
 */
using Zaltanix.Messaging;
using DG.Tweening;
using HutongGames.PlayMaker;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Tutorial.Actions
{
    public abstract class WaitForEventAction : FsmStateAction
    {
        protected IMessageBus MessageBus;

        [Inject]
        public void InjectDependencies(IMessageBus messageBus)
        {
            MessageBus = messageBus;
        }
    }
}
