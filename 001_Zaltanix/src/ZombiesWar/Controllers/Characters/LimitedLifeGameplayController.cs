/*
 * Makes a character lose a fixed share of its maximum health every second, taking the rate from
 * the template.
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model.Battle;
using UnityEngine;

namespace ZombiesWar.Controllers.Characters
{
    public class LimitedLifeGameplayController : CharacterGameplayController
    {
        [Header("Life")] public float LifeLossPerSecond;
        
        protected override void PosApplySettings(int level, ZombiesWarCharacterStaticModel template)
        {
            LifeLossPerSecond = template.LifeLossPerSecond;
        }

        protected override void PosTick(double time, float deltaTime)
        {
            // LifeLossPerSecond is a fraction of MaxHp. A rate of 0.1 with MaxHp 200 and a 0.5 s
            // frame removes 10 HP, so full health empties in about ten seconds.
            float loss = LifeLossPerSecond * Model.MaxHp * deltaTime;
            Model.Hp -= loss;
            View.ApplyDamage(View, loss, EDamageType.None, false);
            
            // HP drains for every faction, but only a non-remote faction's character is marked
            // dead and sent to OnNoHealth. Hp must fall below zero, not just reach it.
            if (Model.Hp < 0 && Model.Faction.IsRemote == false)
            {
                Model.IsDead = true;
                OnNoHealth();
            }
        }
    }
}
