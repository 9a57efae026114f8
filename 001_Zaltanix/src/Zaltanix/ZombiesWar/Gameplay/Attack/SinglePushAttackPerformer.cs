/*
 * A melee hit that also shoves the target. PerformAttack wires the animation's OnDamage event to
 * DoDamage with the given damage and starts the owner's attack animation. DoDamage applies the
 * damage, then pushes the target away from the owner by PushDistance at PushSpeed.
 */
using System;
using Zaltanix.ZombiesWar.Controllers;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    public class SinglePushAttackPerformer : MonoBehaviour, IAttackPerformer
    {
        public CharacterGameplayController Owner { get; set;  }
        
        public CharacterGameplayController Target { get; set;  }
        
        [Header("References")]
        public AttackAnimationEvents AnimationEvents;

        [Header("Parameters")]
        public float PushDistance = 1f;
        public float PushSpeed = 2f;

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
            // There is no range check, so the hit lands wherever the target is once the event
            // fires.
            if (!CharactersController.IsValid(Target))
                return;

            // Unit vector from owner to target, taken before the damage is applied. Example: an
            // owner at the origin and a target at (3, 0, 4) give (0.6, 0, 0.8).
            Vector3 direction = (Target.View.Body.position - Owner.View.Body.position).normalized;
            
            Target.ApplyDamage(Owner.View, damage, Owner.Model.DamageType);

            // Only Character cards are pushed; turrets and vehicles take the damage but stay put.
            if (Target.Model.Template.Type == Model.ECardType.Character)
                Target.Push(Owner.View, Target.View.Body.position, direction, PushDistance, PushSpeed);
        }

        public void Dispose()
        {
            Owner = null;
            Target = null;
        }
    }
}
