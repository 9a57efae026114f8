/*
 * A fixed set of nine character stats, each starting at base 0 and looked up by EStat through a
 * linear scan. Each accessor first finds the stat. For a type outside the set, the getters return
 * 0 and the setters and modifier calls do nothing, though the indexer returns null. Flat and
 * percentage modifiers are added and removed through the owning Stat with 0 passed for the other
 * part, so both kinds from one source share a single entry.
 */
using System;

namespace Zaltanix.ZombiesWar.Model.Characters
{
    public class Stats
    {
        private const int MaxStatModifiers=16;
        
        private readonly Stat[] _stats;

        public Stats()
        {
            // Lookup matches on Type, so order doesn't matter; a stat type is available only if it
            // is created here.
            _stats = new [] {
                CreateStat(EStat.AttackSpeed),
                CreateStat(EStat.Damage),
                CreateStat(EStat.FireResistance),
                CreateStat(EStat.Health),
                CreateStat(EStat.MeleeResistance),
                CreateStat(EStat.MovementSpeed),
                CreateStat(EStat.RangedResistance),
                CreateStat(EStat.AttackRange),
                CreateStat(EStat.SightRange),
            };
        }

        /// <summary>
        /// Returns the Stat object itself, as in Stats[EStat.Health].SetBase(...) in
        /// CharacterGameplayModel. Callers get null for a type not in the set and must check for it
        /// before use.
        /// </summary>
        public Stat this[EStat stat]
        {
            get
            {
                return FindStat(stat);
            }
        }

        #region Methods
        /// <summary>
        /// Total value including modifiers, as read by MaxHp, SightRange and the other derived
        /// properties of CharacterGameplayModel.
        /// </summary>
        public float Get(EStat stat)
        {
            Stat targetStat = FindStat(stat);

            if (targetStat == null)
            {
                return 0;
            }

            return targetStat.GetTotal();
        }

        /// <summary>
        /// Base only, ignoring modifiers.
        /// </summary>
        public float GetBase(EStat stat)
        {
            Stat targetStat = FindStat(stat);

            if (targetStat == null)
            {
                return 0;
            }

            return targetStat.Base;
        }

        public float GetFlatModifier(EStat stat) {
            Stat targetStat = FindStat(stat);

            if (targetStat == null) {
                return 0;
            }

            return targetStat.GetFlatModifier();
        }

        public float GetPercentageModifier(EStat stat) {
            Stat targetStat = FindStat(stat);

            if (targetStat == null) {
                return 0;
            }

            return targetStat.GetPercentageModifier();
        }

        public float GetTotalModifier(EStat stat) {
            Stat targetStat = FindStat(stat);

            if (targetStat == null) {
                return 0;
            }

            return targetStat.GetTotalModifier();
        }

        public void SetBase(EStat stat, float value)
        {
            Stat targetStat = FindStat(stat);

            if (targetStat == null)
            {
                return;
            }

            targetStat.Base = value;
        }

        /// <summary>
        /// Both add methods write to the same per-source entry, so a flat and a percentage from one
        /// sourceId combine.
        /// </summary>
        public void AddFlatModifier(EStat stat, float amount, string sourceId)
        {
            Stat targetStat = FindStat(stat);

            if (targetStat == null)
            {
                return;
            }

            targetStat.AddModifier(sourceId, amount, 0);
        }

        public void AddPercentageModifier(EStat stat, float percentage, string sourceId)
        {
            Stat targetStat = FindStat(stat);

            if (targetStat == null)
            {
                return;
            }

            targetStat.AddModifier(sourceId, 0, percentage);
        }


        /// <summary>
        /// Passes percentage 0, so the entry is deleted only if its flat part reaches 0 or below
        /// and its percentage part is already under 0.01.
        /// </summary>
        public void RemoveFlatModifier(EStat stat, float amount, string sourceId)
        {
            Stat targetStat = FindStat(stat);

            if (targetStat == null)
            {
                return;
            }

            targetStat.RemoveModifier(sourceId, amount, 0);    
        }

        public void RemovePercentageModifier(EStat stat, float percentage, string sourceId)
        {
            Stat targetStat = FindStat(stat);

            if (targetStat == null)
            {
                return;
            }

            targetStat.RemoveModifier(sourceId, 0, percentage);
        }

        /// <summary>
        /// Removes every modifier of one stat and leaves its base untouched.
        /// </summary>
        public void ClearModifiers(EStat stat)
        {
            Stat targetStat = FindStat(stat);

            if (targetStat == null)
            {
                return;
            }

            targetStat.RemoveAllModifiers();
        }

        /// <summary>
        /// Removes only the given source's entry on one stat.
        /// </summary>
        public void ClearModifiers(EStat stat, string sourceId)
        {
            Stat targetStat = FindStat(stat);

            if (targetStat == null)
            {
                return;
            }

            targetStat.RemoveModifier(sourceId);
        }

        #endregion

        #region Helper methods
        /// <summary>
        /// Linear search over the nine entries; returns null when the type was not created in the
        /// constructor.
        /// </summary>
        private Stat FindStat(EStat type) {
            foreach (Stat stat in _stats) {
                if (stat.Type == type) {
                    return stat;
                }
            }

            return null;
        }

        /// <summary>
        /// New stats start at base 0 until a caller sets them, as the CharacterGameplayModel
        /// constructor does from its template.
        /// </summary>
        private static Stat CreateStat(EStat type)
        {
            var stat = new Stat(type, 0);
            return stat;
        }
        #endregion
    }
}
