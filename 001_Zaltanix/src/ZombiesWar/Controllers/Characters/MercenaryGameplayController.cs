/*
 * Copies the push attack's distance from the template's Values[0] and its speed from Values[1].
 * The level plays no part.
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using UnityEngine;

namespace ZombiesWar.Controllers.Characters
{
    public class MercenaryGameplayController : CharacterGameplayController
    {
        [SerializeField]
        private SinglePushAttackPerformer _attackPerformer;

        protected override void PosApplySettings(int level, ZombiesWarCharacterStaticModel template)
        {
            _attackPerformer.PushDistance = template.Values[0];
            _attackPerformer.PushSpeed = template.Values[1];
        }
    }
}
