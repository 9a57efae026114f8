/*
 * Holds one cast spell: spawn data fixed by the constructor, phase flags, and stats read from the
 * character template. Most stats index the template's per-level arrays with Level, so Level must
 * be a valid index into every array a caller reads. Level 0 reads the first entries.
 */
using Zaltanix.Frameworks.MVC;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Model.Spells
{
    public class SpellGameplayModel : IModel
    {
        public readonly ZombiesWarCharacterStaticModel Template;

        public readonly int Level;

        public SpellGameplayModel(
            int guid,
            ZombiesWarCharacterStaticModel template,
            int level,
            double startTime,
            Vector3 initialPosition,
            Vector3 targetPosition,
            IFaction faction
        )
        {
            GUID = guid;
            StartTime = startTime;
            InitialPosition = initialPosition;
            TargetPosition = targetPosition;
            Template = template;
            Level = level;
            Faction = faction;
        }

        public int GUID { get; private set; }

        public double StartTime { get; private set; }

        public Vector3 InitialPosition { get; private set; }

        public Vector3 TargetPosition { get; private set; }
        
        public IFaction Faction { get; private set; }

        /// <summary>
        /// Text form of GUID. Setting it parses the string with int.Parse, so non-numeric input
        /// throws.
        /// </summary>
        public string Id
        {
            get => GUID.ToString();
            set => GUID = int.Parse(value);
        }
        
        /// <summary>
        /// These phase flags are only stored here; nothing in this class sets them or checks their
        /// order.
        /// </summary>
        public bool IsPrepared;
        public bool IsCastingStarted;
        public bool IsCastingFinished;
        public bool IsExecuteStarted;
        public bool IsExecuteFinished;

        /// <summary>
        /// Reads the first template value whatever the level.
        /// </summary>
        public float CastingDuration => Template.Values[0];

        public int HealAmount => Template.SpellHealAmount[Level];

        public float DamageAmount => Template.SpellDamageAmount[Level];

        public EDamageType DamageType => Template.DamageType;

        public float Radius => Template.SpellRadius[Level];

        public float Duration => Template.SpellDuration[Level];

        public float TicksPerSecond => Template.SpellTicksPerSecond[Level];

        public float MeleeResistanceBoost => Template.MeleeResistance[Level];

        public float RangedResistanceBoost => Template.RangedResistance[Level];

        public float FireResistanceBoost => Template.FireResistance[Level];

        public float AttackSpeedBoost => Template.AttackSpeed[Level];

        public float DamageBoost => Template.Damage[Level];

        public float HealthBoost => Template.HP[Level];

        /// <summary>
        /// Unlike the boosts above, movement speed, damage type and one-shot come straight from the
        /// template and ignore Level.
        /// </summary>
        public float MovementSpeedBoost => Template.MovementSpeed;
        
        public bool IsOneShot => Template.IsOneShot;
    }
}
