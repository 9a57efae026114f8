using System;
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Health.Events;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;
using UniRx;

namespace Zaltanix.ZombiesWar.Gameplay.Health
{
#if false // IHealth is built from IHealth.cs, its fuller declaration
    public interface IHealth
    {
        bool IsAlive { get; }
        float HealthPoints { get; }
        float MaxHealthPoints { get; set; }

        IDisposable OnHealthChanges(Action<float> action);
        IDisposable OnMaxHealthChangeds(Action<float> action);

        void Kill(IEntity killedBy);
    }
#endif

    /// <summary>
    /// Health starts at 1/1 until configured. Every member depends on Initialize having created the
    /// reactive properties.
    /// </summary>
    public class Health : MonoBehaviour, IHealth, IEventNotifier, IDamageable, IHealable, IInitializable
    {
        private ReactiveProperty<float> _healthPoints;
        private ReactiveProperty<float> _maxHealthPoints;


        private IEntity _owner;
        private HealthAnimatorBinder _animatorBinder;
        private BattleController _battleController;

        /// <summary>
        /// Health can end up at or below zero, and any value at or below zero counts as dead.
        /// </summary>
        public bool IsAlive => HealthPoints > 0;

        public float HealthPoints
        {
            get => _healthPoints.Value;
            private set => _healthPoints.Value = value;
        }

        public float MaxHealthPoints
        {
            get => _maxHealthPoints.Value;
            set
            {
                _maxHealthPoints.Value = value;

                // Lowering the maximum clamps current health down to it; raising the maximum never
                // heals.
                if (HealthPoints > MaxHealthPoints)
                {
                    HealthPoints = MaxHealthPoints;
                }
            }
        }

        [Zenject.Inject]
        public void InjectDependencies(IMessageBus messageBus) => MessageBus = messageBus;
        
        [Zenject.Inject]
        public void InjectDependencies(BattleController battleController) => _battleController = battleController;

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _healthPoints = new FloatReactiveProperty(1);
            _maxHealthPoints = new FloatReactiveProperty(1);

            _owner = GetComponentInParent<IEntity>();
            _animatorBinder = GetComponentInChildren<HealthAnimatorBinder>();

            if (_animatorBinder != null)
            {
                _animatorBinder.Initialize();
            }

            IsInitialized = true;
        }

        public float ApplyDamage(IEntity damagedby, float damage, EDamageType damageType)
        {
            // A dead unit ignores further damage, returns 0 and publishes no event, so a death is
            // broadcast only once.
            if (!IsAlive)
            {
                return 0;
            }

            HealthPoints = HealthPoints - damage;

            MessageBus.Notify(new EntityDamagedEvent(_owner, damagedby, damage, damageType));

            // The lethal hit sends the death RPC to all clients, this one included, rather than
            // publishing EntityKilledEvent locally. A lethal hit therefore needs a non-null
            // damagedby, because its GUID is read.
            if (HealthPoints <= 0)
            {
                BroadcastDeath(_owner, damagedby);
            }

            return HealthPoints;
        }

        /// <summary>
        /// There is no alive check, so a heal can raise health from zero or below. Example: max
        /// 100, health 90, heal 25 restores only 10.
        /// </summary>
        public float ApplyHeal(IEntity source, float amount)
        {
            if (amount + HealthPoints > MaxHealthPoints)
            {
                amount = MaxHealthPoints - HealthPoints;
            }

            if (amount > 0)
            {
                HealthPoints += amount;

                MessageBus.Notify(new EntityHealedEvent(_owner, source, amount));
            }

            return HealthPoints;
        }

        /// <summary>
        /// Only announces the kill; health itself is left unchanged.
        /// </summary>
        public void Kill(IEntity killedBy)
        {
            MessageBus.Notify(new EntityKilledEvent(_owner, killedBy));
        }

        /// <summary>
        /// UniRx reactive properties push the current value to new subscribers straight away.
        /// Dispose the returned handle to stop listening.
        /// </summary>
        public IDisposable OnHealthChanges(Action<float> action)
        {
            return _healthPoints.Subscribe(action);
        }

        public IDisposable OnMaxHealthChangeds(Action<float> action)
        {
            return _maxHealthPoints.Subscribe(action);
        }

        private void BroadcastDeath(IEntity self, IEntity attacker)
        {
            // NextSafeTime is sent with the GUIDs so all clients can apply the death at the same
            // scheduled time.
            _battleController.Network.photonView.RPC("RPCCharacterDeath", PhotonTargets.All,
                 self.GUID, attacker.GUID, _battleController.Network.NextSafeTime);
        }

        public IMessageBus MessageBus { get; private set; }
    }
}
