/*
 * Fires a death trigger on an Animator when the message bus reports that a chosen entity was
 * killed. Initialize caches the Animator, resolves the IEntity on the referenced object and
 * subscribes to kill events. Health.Initialize calls it when it finds this binder among its
 * children. Dispose unsubscribes.
 */
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Gameplay.Health.Events;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Health
{
    [RequireComponent(typeof(Animator))]
    public class HealthAnimatorBinder : MonoBehaviour, IInitializable, IEventListener
    {
        [Header("Parameters")] [SerializeField]
        private string _deathTriggerName;

        [Header("References")] [SerializeField]
        private GameObject _entityObject;

        private IEntity _entity;

        private Animator _animator;

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _animator = GetComponent<Animator>();

            // _entityObject must be assigned in the inspector and carry an IEntity. Kill events
            // are then matched against that entity by reference.
            _entity = _entityObject.GetComponent<IEntity>();

            Subscribe();

            IsInitialized = true;
        }

        private void OnKillEvent(IMessageBusEvent messageBusEvent)
        {
            if (!(messageBusEvent is EntityKilledEvent @event))
            {
                return;
            }

            // Kill events for other entities are ignored, so one shared bus can drive many
            // binders.
            if (@event.Target != _entity)
            {
                return;
            }

            _animator.SetTrigger(_deathTriggerName);
        }

        /// <summary>
        /// Dispose only unsubscribes and leaves IsInitialized set, so a later Initialize returns
        /// early. Call Subscribe to listen again.
        /// </summary>
        public void Dispose()
        {
            UnSubscribe();
        }

        [Zenject.Inject]
        public void InjectDependencies(IMessageBus messageBus) => MessageBus = messageBus;
        
        public IMessageBus MessageBus { get; private set; }
        public bool IsSubscribed { get; private set; }

        public void Subscribe()
        {
            // The flag keeps repeated calls from registering OnKillEvent more than once.
            if (IsSubscribed)
            {
                return;
            }

            MessageBus.Subscribe<EntityKilledEvent>(OnKillEvent);

            IsSubscribed = true;
        }

        public void UnSubscribe()
        {
            if (!IsSubscribed)
            {
                return;
            }

            MessageBus.UnSubscribe<EntityKilledEvent>(OnKillEvent);

            IsSubscribed = false;
        }
    }
}
