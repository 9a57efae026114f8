/*
 * Attack component bound to an owner and a target; PerformAttack starts an attack with a damage
 * amount, StopAttack halts it, and Tick advances it.
 */
using System;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    public interface IAttackPerformer : IDisposable
    {
        CharacterGameplayController Owner { get; set; }

        CharacterGameplayController Target { get; set; }

        void PerformAttack(CharacterGameplayController target, float damage);

        void StopAttack();

        void Tick(double time, float deltaTime);
    }
}
