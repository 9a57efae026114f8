/*
 * A single character stat: a base value plus up to 16 modifiers, each keyed by a source id with a
 * flat part and a percentage part. The total is Base + sum of flats + Base × sum of percentages,
 * so percentages scale only the base. Modifiers from the same source merge into one entry, and
 * subtracting a source's amounts drops that entry once it falls to nothing.
 */
using System;
using Zaltanix.ZombiesWar.Utils.Data;

namespace Zaltanix.ZombiesWar.Model.Characters
{
    public class Stat
    {
        public const int MaxModifiers = 16;
        public readonly EStat Type;
        public float Base;
        public FixedArray<StatModifier> Modifiers { get; private set; }

        public Stat(EStat type, float baseValue)
        {
            Type = type;
            Base = baseValue;
            // Fixed capacity of MaxModifiers; every loop over it here skips null entries.
            Modifiers = new FixedArray<StatModifier>(MaxModifiers,  false);
        }

        #region Methods
        /// <summary>
        /// Base 100 with a modifier of flat 10 and percentage 0.2 gives 100 + 10 + 100 × 0.2 = 130.
        /// </summary>
        public float GetTotal()
        {
            return Base + GetTotalModifier();
        }

        public float GetBase()
        {
            return Base;
        }

        public float GetFlatModifier()
        {
            float sum=0;
            foreach (var modifier in Modifiers)
            {
                if (modifier == null)
                {
                    continue;
                }
                sum += modifier.FlatAmount;
            }

            return sum;
        }

        public float GetPercentageModifier()
        {
            float sum = 0;
            foreach (var modifier in Modifiers)
            {
                if (modifier == null)
                {
                    continue;
                }
                sum += modifier.PercentageAmount;
            }
            
            return sum;
        }

        /// <summary>
        /// Percentages multiply Base, not Base plus flats; with no modifiers this returns 0.
        /// </summary>
        public float GetTotalModifier()
        {
            float sum = 0, percentage = 0;
            foreach (var modifier in Modifiers)
            {
                if (modifier == null)
                {
                    continue;
                }
                sum += modifier.FlatAmount;
                percentage += modifier.PercentageAmount;
            }
            return sum + Base * percentage;
        }


        public void SetBase(float value)
        {
            Base = value;
        }

        /// <summary>
        /// A second add from the same source accumulates: adding flat 5 twice from one source
        /// leaves one entry with flat 10 and uses only one of the 16 slots.
        /// </summary>
        public void AddModifier(string sourceId, float flat, float percentage)
        {
            StatModifier modifier = FindModifier(sourceId);

            if (modifier != null)
            {
                modifier.FlatAmount += flat;
                modifier.PercentageAmount += percentage;
            }
            else
            {
                modifier = new StatModifier(sourceId, flat, percentage);
                Modifiers.Add(modifier);
            }

        }

        /// <summary>
        /// Adding (5, 0.1) and later removing (5, 0.1) leaves (0, 0) and deletes the entry, while
        /// removing only the flat 5 keeps it because 0.1 remains. Unknown sources are ignored.
        /// </summary>
        public void RemoveModifier(string sourceId, float flat, float percentage)
        {
            StatModifier modifier = FindModifier(sourceId);

            if (modifier == null)
            {
                return;
            }

            modifier.FlatAmount -= flat;
            modifier.PercentageAmount -= percentage;

            // The entry is removed only when flat is at or below zero and the percentage is below 0.01.
            if (modifier.FlatAmount <= 0 && modifier.PercentageAmount < 0.01f)
            {
                Modifiers.Remove(modifier, true);
            }
        }

        /// <summary>
        /// Drops the source's whole entry regardless of its amounts.
        /// </summary>
        public void RemoveModifier(string sourceId) {
            StatModifier modifier = FindModifier(sourceId);

            if (modifier == null)
            {
                return;
            }

            Modifiers.Remove(modifier, true);
        }

        public void RemoveAllModifiers()
        {
            Modifiers.Clear();
        }

        /// <summary>
        /// Linear scan that returns the first entry whose SourceId equals the given id, or null.
        /// </summary>
        private StatModifier FindModifier(string sourceId)
        {
            foreach (var modifier in Modifiers)
            {
                if (modifier == null)
                {
                    continue;
                }

                if (modifier.SourceId.Equals(sourceId))
                {
                    return modifier;
                }
            }

            return null;
        }
        #endregion
    }

    /// <summary>
    /// One source's contribution to a Stat; PercentageAmount is a fraction of Base, so 0.2 adds 20%
    /// of it.
    /// </summary>
    public class StatModifier
    {
        public string SourceId;
        public float FlatAmount;
        public float PercentageAmount;

        public StatModifier(string sourceId, float flat, float percentage)
        {
            SourceId = sourceId;
            FlatAmount = flat;
            PercentageAmount = percentage;
        }
    }
}
