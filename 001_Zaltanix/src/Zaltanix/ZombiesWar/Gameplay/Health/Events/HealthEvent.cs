/*
 * Message bus events about an entity's health. Each carries the affected entity as Target, and the
 * subclasses add the healer or attacker, the amount, the damage type or the killer.
 */
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Model.Battle;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Health.Events
{
    /// <summary>
    /// Listeners receive every event of a type and filter on Target themselves, as
    /// HealthAnimatorBinder does.
    /// </summary>
    public abstract class HealthEvent : IMessageBusEvent
    {
        public IEntity Target { get; private set; }

        protected HealthEvent(IEntity target)
        {
            Target = target;
        }
    }

    public class EntityHealedEvent : HealthEvent
    {
        /// <summary>
        /// Health.ApplyHeal sets this to the amount actually added after clamping to the maximum,
        /// not the amount requested.
        /// </summary>
        public float Amount { get; private set; }
        public IEntity Source { get; private set; }

        public EntityHealedEvent(IEntity target, IEntity source, float amount) : base(target)
        {
            Amount = amount;
            Source = source;
        }
    }

    public class EntityDamagedEvent : HealthEvent
    {
        public IEntity Source { get; private set; }
        /// <summary>
        /// Health.ApplyDamage passes the full requested damage here, even when it exceeds the
        /// remaining health.
        /// </summary>
        public float Amount { get; private set; }
        public EDamageType Type { get; private set; }

        public EntityDamagedEvent(IEntity target, IEntity source, float amount, EDamageType type) : base(target)
        {
            Amount = amount;
            Source = source;
            Type = type;
        }
    }

    public class EntityKilledEvent : HealthEvent
    {
        public IEntity KilledBy { get; private set; }


        public EntityKilledEvent(IEntity target, IEntity killedBy) : base(target)
        {
            KilledBy = killedBy;
        }
    }
}
