/*
 * Runtime state of one character in a battle, built from a static template and a saved instance,
 * with per-level base stats loaded into a Stats set. Movement is planned as timed straight-line
 * segments kept in a 25-slot ring buffer. A writer index appends segments, a reader index marks
 * the one being followed, and a StartTime of -1 marks an empty slot. Position queries interpolate
 * along the current segment by network time and fall back to a caller-supplied position when the
 * character isn't walking or no segment has started. Attack timing compares elapsed time with the
 * inverse of attack speed.
 */
using System.Text;
using zaltanix.core.model.character;
using UnityEngine;
using Zaltanix.ZombiesWar.Characters;
using Zaltanix.ZombiesWar.Gameplay;
using Zaltanix.ZombiesWar.Model;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Characters;
using Zaltanix.ZombiesWar.Model.Factions;

namespace Zaltanix.ZombieWar.Model.Characters
{
   /// <summary>
   /// One leg of movement from Start to End, beginning at StartTime and lasting MaxTimeToReachEnd;
   /// a StartTime of -1 means the slot is unused.
   /// </summary>
   public class CharacterGameplaySegment
    {
        public double StartTime;
        public Vector3 Start;
        public Vector3 Direction;
        public Vector3 End;
        public double MaxTimeToReachEnd;
        public Vector3 Displacement;

        /// <summary>
        /// Linear interpolation clamped to the segment. With Start (0,0,0), Displacement (10,0,0),
        /// StartTime 5 and duration 2, time 6 gives (5,0,0), and End is returned after time 7.
        /// </summary>
        public Vector3 GetPositionAt(double time)
        {
            if (time < StartTime)
            {
                return Start;
            }

            // A zero or NaN duration leaves the character at Start instead of dividing by it; zero
            // velocity over zero distance produces NaN in AddNewSegment.
            if (double.IsNaN(MaxTimeToReachEnd) || MaxTimeToReachEnd == 0)
            {
                return Start;
            }

            if (time > StartTime + MaxTimeToReachEnd)
            {
                return End;
            }

            return Start + Displacement * ((float)(time - StartTime) / (float)MaxTimeToReachEnd);
        }
    }

    public class CharacterGameplayModel
    {
        /// <summary>
        /// Capacity of the segment ring buffer; once it is full, new segments overwrite unread
        /// ones.
        /// </summary>
        public const int SegmentsCount = 25;

        public int Id;

        /// <summary>
        /// Seconds of stun left; IsStunned is true while this is positive.
        /// </summary>
        public float StunRemainingTime;

        /// <summary>
        /// Data for a push from InitialPoint to FinalPoint over Duration; the constructor starts it
        /// idle with everything zeroed.
        /// </summary>
        public struct Push
        {
            public Vector3 InitialPoint;
            public Vector3 FinalPoint;
            public float Duration;
            public float ElapsedTime;

            public bool IsBeingPushed;
        }

        public Push CurrentPush;

        #region Properties

        public string TemplateId { get; set; }

        public CharacterGameplayController CurrentTarget { get; set; }

        public int Level
        {
            get { return Instance.level; }
        }

        /// <summary>
        /// Current health, seeded from the saved instance rather than from MaxHp, which comes from
        /// the stat totals.
        /// </summary>
        public float Hp { get; set; }

        public bool IsDead { get; set; }

        public float MaxHp
        {
            get { return Stats.Get(EStat.Health); }
        }

        /// <summary>
        /// Units per second that AddNewSegment uses to turn a segment's length into its duration;
        /// it starts at 0, so set it before adding segments.
        /// </summary>
        public float Velocity { get; set; }

        public bool Walking { get; set; }

        public IFaction Faction { get; set; }

        /// <summary>
        /// Slots stay null until ResetSegments(true) runs, which the constructor does.
        /// </summary>
        public readonly CharacterGameplaySegment[] Segments = new CharacterGameplaySegment[SegmentsCount];

        public bool IsOneShot
        {
            get { return this.Template.IsOneShot; }
        }

        public Stats Stats { get; private set; }

        public ZombiesWarCharacterStaticModel Template { get; set; }

        public CharacterDynamicModel Instance { get; set; }

        public Vector3 FinalTarget { get; set; }

        public float ColliderWidth { get; set; }

        public float ColliderHeight { get; set; }

        public float SightRange
        {
            get { return Stats.Get(EStat.SightRange); }
        }

        public float AttackRange
        {
            get { return Stats.Get(EStat.AttackRange); }
        }

        public float Damage
        {
            get { return Stats.Get(EStat.Damage); }
        }

        public EDamageType DamageType
        {
            get { return Template.DamageType; }
        }

        public double LastTimeAttack { get; set; }

        public double LastTimePathComputation { get; set; }

        /// <summary>
        /// Ring-buffer indices: the reader points at the segment being followed, the writer at the
        /// next slot to fill.
        /// </summary>
        private int CurrentReadSegment { get; set; }

        private int CurrentWriterSegment { get; set; }
        #endregion

        public CharacterGameplayModel(ZombiesWarCharacterStaticModel template, CharacterDynamicModel instance)
        {
            Template = template;
            TemplateId = template.id;
            Instance = instance;
            IsDead = false;

            StunRemainingTime = 0;

            LastTimeAttack = 0;
            LastTimePathComputation = 0;
            Hp = instance.current_health;

            // Must run with true before any segment access, because the array starts with null
            // entries.
            ResetSegments(true);

            Stats = new Stats();
            // Per-level template arrays are read at instance.level, so each needs an entry for
            // that level; movement speed is one value for all levels.
            Stats[EStat.SightRange].SetBase(template.SightRange[instance.level]);
            Stats[EStat.AttackRange].SetBase(template.AttackRange[instance.level]);
            Stats[EStat.MovementSpeed].SetBase(template.MovementSpeed);
            Stats[EStat.Health].SetBase(template.HP[instance.level]);
            Stats[EStat.AttackSpeed].SetBase(template.AttackSpeed[instance.level]);
            Stats[EStat.Damage].SetBase(template.Damage[instance.level]);
            Stats[EStat.MeleeResistance].SetBase(template.MeleeResistance[instance.level]);
            Stats[EStat.RangedResistance].SetBase(template.RangedResistance[instance.level]);
            Stats[EStat.FireResistance].SetBase(template.FireResistance[instance.level]);

            CurrentPush = new Push
            {
                Duration = 0,
                ElapsedTime = 0,
                IsBeingPushed = false,
                FinalPoint = Vector3.zero,
                InitialPoint = Vector3.zero,
            };
        }

        public float AttackInterval
        {
            // Seconds between attacks: attack speed 2 gives 0.5, and a speed of 0 gives infinity,
            // so CanAttack never passes.
            get { return 1f / Stats.Get(EStat.AttackSpeed); }
        }

        public float AttackAngle
        {
            // Uses the first template value as the angle, or 0 when the template has no values.
            get { return Template.Values.Length > 0 ? Template.Values[0] : 0f; }
        }

        public bool IsStunned
        {
            get { return StunRemainingTime > 0; }
        }

        /// <summary>
        /// Formats as TemplateId(Id) for logs.
        /// </summary>
        public override string ToString()
        {
            var id = new StringBuilder();
            id.Append(TemplateId);
            id.Append("(");
            id.Append(Id);
            id.Append(")");

            return id.ToString();
        }

        /// <summary>
        /// Requires strictly more than one interval since the last attack. With interval 0.5 and a
        /// last attack at 10.0, time 10.5 fails and 10.51 passes. SetLastAttackTime must be called
        /// after an attack to restart the wait.
        /// </summary>
        public bool CanAttack(double currentTime)
        {
            if (currentTime - LastTimeAttack > AttackInterval)
            {
                return true;
            }

            return false;
        }



        public void SetLastAttackTime(double currentTime)
        {
            LastTimeAttack = currentTime;
        }

        #region Timestamp values
        /// <summary>
        /// Returns null when the reader slot is empty, meaning nothing was written there or it was
        /// already consumed.
        /// </summary>
        public CharacterGameplaySegment GetCurrentSegment()
        {
            if (Segments[CurrentReadSegment].StartTime == -1)
            {
                return null;
            }

            return Segments[CurrentReadSegment];
        }

        /// <summary>
        /// Peeks at the slot after the reader, wrapping from 24 to 0, without advancing.
        /// </summary>
        public CharacterGameplaySegment GetNextSegment()
        {
            if (Segments[(CurrentReadSegment + 1) % SegmentsCount].StartTime == -1)
            {
                return null;
            }

            return Segments[(CurrentReadSegment + 1) % SegmentsCount];
        }

        /// <summary>
        /// Marks the followed segment empty and moves the reader on, so GetCurrentSegment then sees
        /// the following segment or null.
        /// </summary>
        public void InvalidateActualSegment()
        {
            Segments[CurrentReadSegment].StartTime = -1;
            CurrentReadSegment = (CurrentReadSegment + 1) % SegmentsCount;
        }

        /// <summary>
        /// Empties every slot and rewinds both indices. Pass true only when the segment objects
        /// must be allocated; otherwise the existing ones are reused.
        /// </summary>
        public void ResetSegments(bool createNewSegments = false)
        {
            for (int i = 0; i < SegmentsCount; i++)
            {
                if (createNewSegments)
                {
                    Segments[i] = new CharacterGameplaySegment();
                }

                Segments[i].StartTime = -1;
            }

            CurrentReadSegment = 0;
            CurrentWriterSegment = 0;
        }

        /// <summary>
        /// Writes at the writer index and advances it. Duration is distance over Velocity, so 6
        /// units at speed 3 takes 2. When the advanced writer lands on the reader, the next write
        /// replaces the segment being followed, and this is only logged.
        /// </summary>
        public void AddNewSegment(double startTime, Vector3 from, Vector3 direction, Vector3 to)
        {
            Segments[CurrentWriterSegment].StartTime = startTime;
            Segments[CurrentWriterSegment].Start = from;
            Segments[CurrentWriterSegment].Direction = direction;
            Segments[CurrentWriterSegment].End = to;

            float distance = (to - from).magnitude;
            Segments[CurrentWriterSegment].MaxTimeToReachEnd = distance / Velocity;
            Segments[CurrentWriterSegment].Displacement = to - from;
            CurrentWriterSegment = (CurrentWriterSegment + 1) % SegmentsCount;

            if (CurrentWriterSegment == CurrentReadSegment)
            {
                Debug.Log("#Character# CharacterGameplayModel: Overwriting segments");
            }
        }

        /// <summary>
        /// Only a walking character with a current segment that has already started moves.
        /// Otherwise, including at exactly StartTime, the caller's default position is returned.
        /// </summary>
        public Vector3 GetPositionAt(double networkTime, Vector3 defaultPosition)
        {
            if (Walking == false)
            {
                return defaultPosition;
            }

            var currentSegment = GetCurrentSegment();
            if (currentSegment != null && networkTime > currentSegment.StartTime)
            {
                return currentSegment.GetPositionAt(networkTime);
            }

            return defaultPosition;
        }
        #endregion
    }
}
