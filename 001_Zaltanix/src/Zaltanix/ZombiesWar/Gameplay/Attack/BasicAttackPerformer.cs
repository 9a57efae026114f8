/*
 * Performs a melee hit. PerformAttack remembers the target, wires the animation's OnDamage event
 * to DoDamage with the given damage, and starts the owner's attack animation. Damage is applied
 * when that event invokes DoDamage.
 */
using Zaltanix.ZombiesWar.Controllers;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    public class BasicAttackPerformer : MonoBehaviour, IAttackPerformer
    {
        public CharacterGameplayController Owner { get; set;  }
        
        public CharacterGameplayController Target { get; set;  }
        
        public AttackAnimationEvents AnimationEvents;

        public void PerformAttack(CharacterGameplayController target, float damage)
        {
            if (!CharactersController.IsValid(target))
                return;

            Target = target;
            
            AnimationEvents.OnDamage = () => DoDamage(damage);

            Owner.View.Attack(Target);
        }
        
        public void StopAttack()
        {
            Owner.View.StopAttack();
        }

        public void Tick(double time, float deltaTime) { }

        public void DoDamage(float damage)
        {
            // Both checks run again at hit time, because the target may have died or left range
            // since PerformAttack. Out of range means no damage.
            if (!CharactersController.IsValid(Target))
                return;

            if (!Owner.AI.IsOnAttackRange(Target))
                return;

            Target.ApplyDamage(Owner.View, damage, Owner.Model.DamageType);
        }

        public void Dispose()
        {
            Owner = null;
            Target = null;
        }
    }
}
