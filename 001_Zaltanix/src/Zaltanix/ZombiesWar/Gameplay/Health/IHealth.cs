/*
 * Health component that takes damage, takes healing and can be initialized. It exposes alive
 * state, current points and a settable maximum. Kill takes the entity responsible. Subscriptions
 * to health and max-health changes each return an IDisposable, and a message bus is injected
 * separately.
 */
using Zaltanix.Messaging;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using System;

namespace Zaltanix.ZombiesWar.Gameplay.Health
{
    public interface IHealth : IDamageable, IHealable, IInitializable
    {
        bool IsAlive { get; }

        float HealthPoints { get; }

        float MaxHealthPoints { get; set; }

        void Kill(IEntity killedBy);

        IDisposable OnHealthChanges(Action<float> action);

        IDisposable OnMaxHealthChangeds(Action<float> action);
        void InjectDependencies(IMessageBus messageBus);
    }
}
