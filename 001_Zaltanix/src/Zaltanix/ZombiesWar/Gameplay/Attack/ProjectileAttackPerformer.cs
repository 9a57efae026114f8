/*
 * A ranged attack that throws pooled projectiles. PerformAttack hooks the animation's OnThrow
 * event to FireProjectile and starts the owner's attack animation. FireProjectile takes a
 * projectile from the pool, aims it and fires it, and the projectile's finish callback returns it
 * to the pool. Live projectiles are kept in a list so Tick can forward frame updates to them.
 * Initialize must run before any firing, since it creates that list.
 */
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Gameplay.Attack.Projectiles;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    public class ProjectileAttackPerformer : MonoBehaviour, IAttackPerformer, IInitializable
    {
        [SerializeField] private Transform _originPoint;

        [SerializeField] private ObjectPool _projectilePool;

        [SerializeField] private AttackAnimationEvents _animationEvents;
        
        public CharacterGameplayController Owner { get; set;  }
        
        public CharacterGameplayController Target { get; set;  }
        
        public bool IsInitialized { get; private set; }

        public EDamageType DamageType;

        private FixedArray<IProjectile> _projectiles;
        
        public void Initialize()
        {
            if (IsInitialized)
                return;

            _projectiles = new FixedArray<IProjectile>(4);
            
            IsInitialized = true;
        }

        public void PerformAttack(CharacterGameplayController target, float damage)
        {
            // Only null checks happen here; full validity is checked again in FireProjectile when
            // the throw event fires.
            if (target == null)
                return;

            if (target.Model == null)
                return;
            
            Target = target;
            
            _animationEvents.OnThrow = () => FireProjectile(target, damage, DamageType);
            
            Owner.View.Attack(Target);
        }

        public void StopAttack()
        {
            Owner.View.StopAttack();
        }

        public void FireProjectile(CharacterGameplayController target, float damage, EDamageType damageType)
        {
            if (!CharactersController.IsValid(target))
                return;
            
            IProjectile projectile = _projectilePool.Provide<IProjectile>();
            // Initialize runs before Faction is set below. An ExplosiveProjectile needs this order
            // because its Faction setter paints the colorables found in Initialize.
            projectile.Initialize();
            
            // The projectile is detached from any parent so it moves as a root object, starting at
            // the origin point and facing the target's current body position.
            projectile.Body.transform.SetParent(null);
            projectile.Body.transform.position = _originPoint.position;
            projectile.Body.transform.LookAt(target.View.Body.position);
            projectile.Faction = Owner.Model.Faction;
            
            // The finish callback removes the projectile from the list and frees it back to the
            // pool.
            projectile.Fire(Owner.View, target, damage, damageType, () => FreeProjectile(projectile));
            
            _projectiles.Add(projectile);
        }

        public void FreeProjectile(IProjectile projectile)
        {
            _projectiles.Remove(projectile);
            _projectilePool.Free(projectile.Body.gameObject);
        }

        public void Tick(double time, float deltaTime)
        {
            foreach (var projectile in _projectiles)
            {
                if (projectile == null)
                    continue;

                projectile.Tick(time, deltaTime);
            }
        }

        public void Dispose()
        {
            if (!IsInitialized)
                return;
            
            _projectilePool.Dispose();
            _projectiles.Clear();

            IsInitialized = false;
        }
    }
}
