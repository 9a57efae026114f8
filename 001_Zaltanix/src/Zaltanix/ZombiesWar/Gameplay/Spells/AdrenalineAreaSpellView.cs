/*
 * Places an ally-only area at the spell's target that changes stats instead of dealing damage or
 * healing. Prepare copies the model's radius, duration and one-shot flag onto the Area and zeroes
 * its damage and heal amounts. It then fills the area's stats applier with seven entries, one per
 * stat, each taking the Stat and modifier Type from the inspector Settings and the matching boost
 * value from the model. Cast finishes at once, and Execute starts the particles and the area and
 * reports completion after _duration. Tick forwards frame time to the area, so the area only
 * advances while the caller ticks this view.
 */
using System;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Gameplay.Effects;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Characters;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Spells
{
    public class AdrenalineAreaSpellView : SpellView
    {
        #region PLACEHOLDER
        /// <summary>
        /// Pairs a stat with whether its boost is flat or a percentage; the boost value itself
        /// comes from the model, not from here.
        /// </summary>
        [Serializable]
        public struct StatSetting
        {
            public EStat Stat;
            public Model.Characters.EStatModifierType Type;
        }
        #endregion
        
        [Header("Parameters")]
        [SerializeField] private float _duration;
        /// <summary>
        /// Searched by stat in SetupStatModifier; a stat with no entry gets default(StatSetting),
        /// whose Stat and Type are the zero values of their enums.
        /// </summary>
        public StatSetting[] Settings;
        
        [Header("References")]
        public Area Area;
        public ParticleSystem Particles;
        
        public override void Prepare()
        {
            transform.position = Model.TargetPosition;
            
            Area.Faction = Model.Faction;
            
            // Damage and heal are zeroed so the area only applies the stat modifiers.
            Area.DamageEffectApplier.Amount = 0;
            Area.HealEffectApplier.Amount = 0;

            // Only allies of Model.Faction receive the modifiers.
            Area.StatsEffectApplier.AffectAllies = true;
            Area.StatsEffectApplier.AffectEnemies = false;
            
            Area.Radius = Model.Radius;
            Area.Duration = Model.Duration;
            Area.IsOneShot = Model.IsOneShot;
            Area.DamageType = Model.DamageType;
            Area.Angle = 360f;
            Area.MaxTargets = 64;
            
            SetupStatModifier(Area.StatsEffectApplier, Settings);
            
            Area.Owner = this;
            Area.Initialize();
        }

        public override void Cast(Action onCastFinishedAction)
        {
            onCastFinishedAction();
        }

        public override void Execute(Action onExecutionFinished)
        {
            var sequence = DOTween.Sequence();
            
            sequence.AppendCallback(() =>
            {
                Particles.Play();
            });
            
            sequence.AppendCallback(() =>
            {
                // The area's finish callback only stops the particles; it takes no part in
                // reporting completion.
                Area.Play(() => Particles.Stop());
            });
            
            // Completion is timed by _duration alone, so onExecutionFinished can fire while the
            // area is still running if Model.Duration is longer.
            sequence.AppendInterval(_duration);

            sequence.AppendCallback(() => { onExecutionFinished(); });
            
            sequence.Play();
        }

        public override void Tick(double time, float deltaTime)
        {
            Area.Tick(time, deltaTime);
        }
        
        private void SetupStatModifier(StatsModifiersApplier applier, StatSetting[] settings)
        {
            var health = FindSetting(EStat.Health, settings);
            var meleeResistance = FindSetting(EStat.MeleeResistance, settings);
            var rangedResistance = FindSetting(EStat.RangedResistance, settings);
            var fireResistance = FindSetting(EStat.FireResistance, settings);
            var damage = FindSetting(EStat.Damage, settings);
            var attackSpeed = FindSetting(EStat.AttackSpeed, settings);
            var movementSpeed = FindSetting(EStat.MovementSpeed, settings);
                
            // Reallocates only when the array is missing or has fewer than seven slots; a longer
            // existing array keeps whatever sits past index 6.
            if (applier.Effects == null || applier.Effects.Length < 7)
                applier.Effects = new StatsModifiersApplier.StatEffectSetting[7];

            // Fixed slot order: health, melee, ranged and fire resistance, damage, attack speed,
            // movement speed, each paired with the model boost of the same stat.
            applier.Effects[0] = CreateEffectSettings(health, Model.HealthBoost);
            applier.Effects[1] = CreateEffectSettings(meleeResistance, Model.MeleeResistanceBoost);
            applier.Effects[2] = CreateEffectSettings(rangedResistance, Model.RangedResistanceBoost);
            applier.Effects[3] = CreateEffectSettings(fireResistance, Model.FireResistanceBoost);
            applier.Effects[4] = CreateEffectSettings(damage, Model.DamageBoost);
            applier.Effects[5] = CreateEffectSettings(attackSpeed, Model.AttackSpeedBoost);
            applier.Effects[6] = CreateEffectSettings(movementSpeed, Model.MovementSpeedBoost);
        }
        
        /// <summary>
        /// Linear scan that returns the first entry whose Stat matches, so later duplicates are
        /// ignored; with no match it returns default, and a null array throws in the foreach.
        /// </summary>
        private static StatSetting FindSetting(EStat stat, StatSetting[] settings)
        {
            foreach (var setting in settings)
            {
                if (setting.Stat != stat)
                    continue;

                return setting;
            }

            return default;
        }

        /// <summary>
        /// Puts the value into exactly one of the two amounts based on Type: Percentage with value
        /// 0.2 gives FlatAmount 0 and PercentageAmount 0.2, and a Type that is neither leaves both
        /// at 0.
        /// </summary>
        private static StatsModifiersApplier.StatEffectSetting CreateEffectSettings(StatSetting statSetting, float value)
        {
            var setting = new StatsModifiersApplier.StatEffectSetting();
            setting.Stat = statSetting.Stat;
            setting.FlatAmount = statSetting.Type == EStatModifierType.Flat ? value : 0;
            setting.PercentageAmount = statSetting.Type == EStatModifierType.Percentage ? value : 0;
            return setting;
        }
    }
}
