/*
 * Configures the continuous attack from the template. Initial damage is 0 and final damage is
 * Damage[level], with Values[0] as the time to maximum damage. Values[1] is floored to whole ticks
 * per second, so 2.7 gives 2.
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using zaltanix.corebase;
using UnityEngine;

namespace ZombiesWar.Controllers.Characters
{
    public class GuerrillaGameplayController : CharacterGameplayController
    {
        [SerializeField]
        private ContinuosAttackPerformer _attackPerformer;

        protected override void PosApplySettings(int level, ZombiesWarCharacterStaticModel template)
        {
            _attackPerformer.FinalDamage = template.Damage[level];
            _attackPerformer.InitialDamage = 0;
            _attackPerformer.TimeToMaxDamage = template.Values[0];
            _attackPerformer.TicksPerSecond = Mathf.FloorToInt(template.Values[1]);
        }
    }
}
