/*
 * Gives a character a lasting healing area. PosInitialize configures the area fully in code and
 * starts it, and PosTick advances it every frame with the frame's time.
 */
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombieWar.Model.Characters;
using Zaltanix.ZombiesWar.Ui.Widgets;
using UnityEngine;

namespace ZombiesWar.Controllers.Characters
{
    public class NurseGameplayController : CharacterGameplayController
    {
        [SerializeField]
        private Area _healArea;

        /// <summary>
        /// Sets up a full circle of radius 6, ticking 0.25 times a second (one pulse every 4 s) for
        /// 3600 s, and not one-shot. The damage amount is zero and the stats applier targets
        /// neither allies nor enemies. The heal amount is the template's Damage entry for the
        /// model's level.
        /// </summary>
        protected override void PosInitialize(ZombiesWarCharacterStaticModel template, CharacterGameplayModel model, HealthBar healthbar)
        {
            _healArea.Initialize();
            _healArea.Owner = View;
            _healArea.Faction = Model.Faction;
            _healArea.Angle = 360f;
            _healArea.DamageType = EDamageType.Ranged;
            _healArea.Duration = 3600f;
            _healArea.IsOneShot = false;
            _healArea.Radius = 6f;
            _healArea.TicksPerSecond = 0.25f;
            
            _healArea.DamageEffectApplier.Amount = 0;
            _healArea.DamageEffectApplier.DamageType = EDamageType.Ranged;
            _healArea.DamageEffectApplier.Faction = Model.Faction;
            
            _healArea.StatsEffectApplier.AffectAllies = false;
            _healArea.StatsEffectApplier.AffectEnemies = false;
            _healArea.StatsEffectApplier.Amount = 0;
            _healArea.StatsEffectApplier.Faction = Model.Faction;
            
            _healArea.HealEffectApplier.Faction = Model.Faction;
            _healArea.HealEffectApplier.Amount = template.Damage[model.Level];
            
            _healArea.Play();
        }

        protected override void PosTick(double time, float deltaTime)
        {
            _healArea.Tick(time, deltaTime);
        }
    }
}
