/*
 * Runs a timed area effect in fixed cycles. Play derives the cycle length from the field of view's
 * refresh rate and the cycle count from Duration. Each Tick then adds elapsed time until a cycle
 * ends, and either starts the next cycle or stops. Every cycle start asks FieldOfView for the
 * current targets and diffs them against the previous cycle into three FixedArray buffers (inside,
 * left, entered). Those buffers are handed to the damage, heal and stats appliers. Initialize must
 * run before Play, since it fetches the appliers and sizes the buffers, and Stop strips stat
 * modifiers from characters still inside before firing the finish callback.
 */
using System;
using UnityEngine;
using Zaltanix.ZombiesWar.Gameplay.Effects;
using Zaltanix.ZombiesWar.Model.Battle;
using Zaltanix.ZombiesWar.Model.Factions;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Sight;
using Zaltanix.ZombiesWar.Utils;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using Zaltanix.Core.Game.Audio;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Areas
{
    /// <summary>
    /// Unity adds these components when Area is added to an object, and Initialize later fetches
    /// them with GetComponent.
    /// </summary>
    [RequireComponent(typeof(FieldOfView))]
    [RequireComponent(typeof(DamageEffectApplier))]
    [RequireComponent(typeof(HealEffectApplier))]

    public class Area : MonoBehaviour, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, IDisposable, IFactionRelated, Zenject.IInitializable
    {
        #region Properties

        /// <summary>
        /// Set by Initialize and cleared by Dispose; both check it first, so a repeated call does
        /// nothing.
        /// </summary>
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// Total play time in seconds. Play divides it by CycleDuration and floors the result, so
        /// 1.0 at 4 ticks per second gives 4 cycles and 0.9 gives 3.
        /// </summary>
        [Header("Parameters")]
        public float Duration;
        /// <summary>
        /// When true, effects are applied only in the cycle a character enters. When false, they
        /// are applied in every cycle the character is inside.
        /// </summary>
        public bool IsOneShot;

        /// <summary>
        /// CyclesCount and CurrentCycle are reset by Play, and the area stops once CurrentCycle
        /// would pass CyclesCount.
        /// </summary>
        public int CyclesCount { get; private set; }
        public int CurrentCycle { get; private set; }
        public float CycleDuration { get; private set; }

        #endregion

        #region Faction Related
        public IFaction Faction { get; set; }

        public IEntity Owner { get; set; }

        #endregion

        #region Sight
        /// <summary>
        /// Radius, Angle, TicksPerSecond and MaxTargets read and write the FieldOfView field
        /// directly, so that reference must be set, in the inspector or by Initialize, before they
        /// are used.
        /// </summary>
        public float Radius
        {
            get { return _fieldOfView.Radius; }
            set { _fieldOfView.Radius = value; }
        }
        public float Angle
        {
            get { return _fieldOfView.Angle; }
            set { _fieldOfView.Angle = value; }
        }

        /// <summary>
        /// Stored as the inverse of the FieldOfView refresh delay: 4 ticks per second stores a 0.25
        /// s delay, and Play later uses that same value as CycleDuration.
        /// </summary>
        public float TicksPerSecond
        {
            get { return 1f / _fieldOfView.RefreshDelay; }
            set { _fieldOfView.RefreshDelay = 1f / value; }
        }

        /// <summary>
        /// Initialize reads this to size the three target buffers, so it must be set before the
        /// first Initialize. Later Initialize calls return early and keep the old size.
        /// </summary>
        public int MaxTargets
        {
            get { return _fieldOfView.MaxTargets; }
            set { _fieldOfView.MaxTargets = value; }
        }

        [Header("References")]
        [HideInInspector]
        public DamageEffectApplier DamageEffectApplier;

        [HideInInspector]
        public HealEffectApplier HealEffectApplier;

        [HideInInspector]
        public StatsModifiersApplier StatsEffectApplier;

        #endregion

        #region Effects
        public EDamageType DamageType
        {
            get { return DamageEffectApplier.DamageType; }
            set { DamageEffectApplier.DamageType = value; }
        }

        #endregion
        #region Fx

        [Header("Fx")]
        [SerializeField]
        Transform _particlesParent;

        [SerializeField]
        ParticleSystem _cycleStartParticle;

        [SerializeField]
        string _cycleStartSound;

        [SerializeField]
        FieldOfView _fieldOfView;

        private double _startTime;
        /// <summary>
        /// Seconds into the current cycle; reset at each cycle start and grown by Tick.
        /// </summary>
        public float Elapsedtime { get; private set; }

        public bool IsPlaying { get; private set; }
        #endregion

        #region References
        private BattleController _battleController;
        private AudioSystem _audioSystem;
        #endregion

        #region Charatecters

        #region Entities Inside
        /// <summary>
        /// Characters seen at the last refresh, which serve as the baseline for the next diff.
        /// </summary>
        FixedArray<CharacterGameplayController> _charactersInside;

        #endregion

        #region Entities who left
        /// <summary>
        /// Filled by RefreshTargets each cycle with characters that were inside before but are no
        /// longer seen.
        /// </summary>
        FixedArray<CharacterGameplayController> _charactersWhoLeft;
        #endregion

        #region Entities Who Entered in Last Tick
        /// <summary>
        /// Filled by RefreshTargets each cycle with characters seen now that were not inside at the
        /// previous refresh.
        /// </summary>
        FixedArray<CharacterGameplayController> _charactersWhoEntered;

        #endregion
        #endregion


        #region Action Related
        /// <summary>
        /// Callback passed to Play; Stop invokes it once and then clears it.
        /// </summary>
        private Action _onFinishaction;
        #endregion

        #region Injection
        [Inject]
        public void InjectDependencies(
            BattleController battleController,
            AudioSystem audioSystem
            )
        {
            this._battleController = battleController;
            this._audioSystem = audioSystem;
        }
        #endregion

        #region Lifecycle
        /// <summary>
        /// Initialize the area instance.
        /// </summary>
        /// <remarks>
        /// We don't use Unity's Start method because we need to be able to initialize the controller later.
        /// </remarks>
        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            this._fieldOfView = GetComponent<FieldOfView>();
            this.DamageEffectApplier = GetComponent<DamageEffectApplier>();
            this.HealEffectApplier = GetComponent<HealEffectApplier>();
            this.StatsEffectApplier = GetComponent<StatsModifiersApplier>();

            // Owner is copied here and again in Play, so an Owner set between the two calls still
            // reaches the appliers.
            this.DamageEffectApplier.Owner = this.Owner;
            this.HealEffectApplier.Owner = this.Owner;

            this._charactersInside = new FixedArray<CharacterGameplayController>(this.MaxTargets);
            this._charactersWhoLeft = new FixedArray<CharacterGameplayController>(this.MaxTargets);
            this._charactersWhoEntered = new FixedArray<CharacterGameplayController>(this.MaxTargets);

            IsInitialized = true;
        }

        public void Dispose()
        {
            if (!IsInitialized)
            {
                return;
            }

            IsInitialized = false;
        }

        public void Play(Action onFinishAction = null)
        {
            this.IsPlaying = true;

            this._startTime = this._battleController.Network.Time;
            this.Elapsedtime = 0;

            // CycleDuration equals the FieldOfView refresh delay. With Duration 1 and 4 ticks per
            // second, CyclesCount is 4 and cycles 0 to 3 run before Stop. A Duration shorter than
            // one cycle gives CyclesCount 0, yet the first cycle still runs.
            this.CycleDuration = 1f / this.TicksPerSecond;
            this.CyclesCount = Mathf.FloorToInt(this.Duration / this.CycleDuration);
            this.CurrentCycle = 0;

            this.DamageEffectApplier.Owner = Owner;
            this.DamageEffectApplier.Faction = Faction;

            this.HealEffectApplier.Owner = Owner;
            this.HealEffectApplier.Faction = Faction;

            this.StatsEffectApplier.Faction = Faction;

            this._onFinishaction = onFinishAction;

            this._fieldOfView.Initialize();

            if (this._particlesParent != null)
            {
                // Scales the particles to the area's diameter: a radius of 3 gives a uniform scale
                // of 6.
                this._particlesParent.localScale = (Vector3.one * this.Radius) * 2f;
            }

            // The first cycle starts immediately, so targets are refreshed and effects applied
            // during the Play call itself.
            StartCycle();
        }

        public void Stop()
        {
            this.IsPlaying = false;

            // Only stat modifiers are removed here; characters still inside when the area ends do
            // not pass through RemoveEffect.
            foreach (var entity in this._charactersInside)
            {
                this.StatsEffectApplier.Remove(entity);
            }

            this._charactersInside.Clear();
            this._charactersWhoLeft.Clear();
            this._charactersWhoEntered.Clear();

            // The callback runs after the buffers are cleared. The field is nulled afterwards, so
            // a second Stop does not call it again.
            if (this._onFinishaction != null)
            {
                this._onFinishaction();
            }

            this._onFinishaction = null;
        }
        #endregion

        #region Cycle

        private void StartCycle()
        {
            // Targets are refreshed before ApplyEffects so that the left and entered buffers
            // describe this cycle.
            this.RefreshTargets();
            this.ApplyEffects();

            this.Elapsedtime = 0;
            if (this._cycleStartParticle != null)
            {
                this._cycleStartParticle.Play(true);
            }

            if (!string.IsNullOrEmpty(this._cycleStartSound))
            {
                _audioSystem.Play(this._cycleStartSound);
            }
        }

        private void RefreshCycle(double time, float deltaTime)
        {
            this.Elapsedtime += deltaTime; 
        }

        private void FinishCycle()
        {
            this.CurrentCycle++;
        }

        /// <summary>
        /// A cycle ends once the accumulated time reaches CycleDuration.
        /// </summary>
        private bool HasFinishedCycle()
        {
            if (this.Elapsedtime < this.CycleDuration)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// With CyclesCount 4, this returns false once FinishCycle has raised CurrentCycle to 4.
        /// </summary>
        private bool HasNextCycle()
        {
            if (this.CurrentCycle + 1 > this.CyclesCount)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Targets

        private void OnTargetEnters(CharacterGameplayController character)
        {
            if (!this.IsOneShot)
            {
                return;
            }

            ApplyEffect(character);
        }

        private void OnTargetStays(CharacterGameplayController character)
        {
            if (this.IsOneShot)
            {
                return;
            }

            ApplyEffect(character);
        }

        private void OnTargetLeaves(CharacterGameplayController character)
        {
            RemoveEffect(character);
        }
        #endregion

        #region Effect
        /// <summary>
        /// The stats, damage and heal appliers are applied in that order to the same character.
        /// </summary>
        private void ApplyEffect(CharacterGameplayController character)
        {
            if (character == null)
            {
                return;
            }

            this.StatsEffectApplier.Apply(character);
            this.DamageEffectApplier.Apply(character);
            this.HealEffectApplier.Apply(character);
        }

        private void RemoveEffect(CharacterGameplayController character)
        {
            if (character == null)
            {
                return;
            }

            this.StatsEffectApplier.Remove(character);
            this.DamageEffectApplier.Remove(character);
            this.HealEffectApplier.Remove(character);
        }
        #endregion

        /// <summary>
        /// Each playing call either ends the current cycle or adds deltaTime, never both. Ending a
        /// cycle either starts the next one, which resets Elapsedtime, or stops the area.
        /// </summary>
        public void Tick(double time, float deltaTime)
        {
            if (!this.IsPlaying)
            {
                return;
            }

            if (HasFinishedCycle())
            {
                FinishCycle();
                if (HasNextCycle())
                {
                    StartCycle();
                }
                else
                {
                    Stop();
                }
            }
            else
            {
                RefreshCycle(time, deltaTime);
            }
        }

        #region Refresh Fov / Effects

        /// <summary>
        /// Characters who left are handled first, so their effects are removed before new ones are
        /// applied. Entered characters are also in the inside buffer: without IsOneShot they get
        /// effects once per cycle through OnTargetStays, and with IsOneShot only through
        /// OnTargetEnters. Null slots are skipped.
        /// </summary>
        private void ApplyEffects()
        {
            foreach (var entity in this._charactersWhoLeft)
            {
                if (entity == null)
                {
                    continue;
                }

                OnTargetLeaves(entity);
            }

            foreach (var entity in this._charactersWhoEntered)
            {
                if (entity == null)
                {
                    continue;
                }

                OnTargetEnters(entity);
            }

            foreach (var entity in this._charactersInside)
            {
                if (entity == null)
                {
                    continue;
                }

                OnTargetStays(entity);
            }
        }

        /// <summary>
        /// Both complement passes compare against the previous contents of _charactersInside, so
        /// CopyFrom must come last. Copying first would lose the previous set that the diffs rely
        /// on.
        /// </summary>
        private void RefreshTargets()
        {
            this._fieldOfView.RefreshTargets();

            //Those who are inside and weren't seen > those who exited
            this._fieldOfView.Entities.ComplementOf(this._charactersInside, this._charactersWhoLeft);

            //Those who were seen and are not inside > entities who entered
            this._charactersInside.ComplementOf(this._fieldOfView.Entities, this._charactersWhoEntered);

            //Entities who were seen > current entities inside
            this._charactersInside.CopyFrom(this._fieldOfView.Entities);
        }
        #endregion
    }
}
