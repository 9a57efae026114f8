/*
 * Projectile that belongs to a faction, can be initialized and disposed, and has a rigidbody. Fire
 * launches it from a source entity at a target with a damage amount and type. The finish callback
 * defaults to null, so callers may leave it out. Tick advances the projectile by time and delta.
 */
using Zaltanix.ZombiesWar.Gameplay.Movement;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using System;
using Zaltanix.ZombiesWar.Model.Battle;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Attack.Projectiles
{
    public interface IProjectile : IFactionRelated, IInitializable, IDisposable
    {
        Rigidbody Body { get; }

        void Fire(IEntity source, CharacterGameplayController target, float damage, EDamageType damageType, Action onFinishAction = null);

        void Tick(double time, float deltaTime);
    }
}
