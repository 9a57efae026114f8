/*
 * Throws a fire projectile in an arc from the faction's main vehicle to the target, then leaves a
 * burning damage area there and shows an explosion. Prepare configures FireArea for flat damage
 * with the model's values and resets the particles so that only the travel particles are active
 * but stopped. Cast runs the jump over Model.CastingDuration and reports casting done on landing.
 * Execute swaps particles, plays the area, shows the explosion and reports completion after
 * _duration. Tick forwards frame time to the area.
 */
using System;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Gameplay.Effects;
using Zaltanix.ZombiesWar.Gameplay.Explosions;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Spells
{
    public class FireAreaSpellView : SpellView, Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        [Header("Parameters")]
        public float Jump;
        public AnimationCurve TravelSpeedCurve;
        [SerializeField] private Explosion.EType _explosionType;
        [SerializeField] private float _duration;
        
        [Header("References")]
        public Area FireArea;
        public ParticleSystem AreaParticles;
        public ParticleSystem TravelParticles;
        
        private BattleController _battleController;

        public bool IsInitialized { get; private set; }
        
        
        [Inject]
        public void InjectDependencies(BattleController battleController)
        {
            _battleController = battleController;
        }

        /// <summary>
        /// Runs only once; Prepare sets Owner as well, so the area has its owner whether or not
        /// this ran.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized)
                return;

            FireArea.Owner = this;

            IsInitialized = true;
        }

        public override void Prepare()
        {
            transform.position = Model.Faction.MainVehicle.View.Body.position;

            FireArea.Owner = this;
            FireArea.Faction = Model.Faction;

            // Heal is zeroed so the area only damages.
            FireArea.HealEffectApplier.Amount = 0;
            FireArea.DamageEffectApplier.Mode = DamageEffectApplier.EDamageMode.Flat;
            FireArea.DamageEffectApplier.DamageType = Model.DamageType;
            FireArea.DamageEffectApplier.Amount = Model.DamageAmount;
            FireArea.Radius = Model.Radius;
            FireArea.TicksPerSecond = Model.TicksPerSecond;
            FireArea.Duration = Model.Duration;
            FireArea.IsOneShot = Model.IsOneShot;
            FireArea.DamageType = Model.DamageType;
            FireArea.Angle = 360f;
            FireArea.MaxTargets = 64;
            FireArea.Initialize();
            
            // Execute deactivates the travel particles' GameObject, so this SetActive(true) brings
            // it back for the next cast; they stay stopped until Cast plays them.
            AreaParticles.Stop();
            TravelParticles.gameObject.SetActive(true);
            TravelParticles.Stop();
        }
        
        public override void Cast(Action onCastFinishedAction)
        {
            TravelParticles.Play();
            // The arc has height Jump, lasts Model.CastingDuration and is eased by
            // TravelSpeedCurve; onCastFinishedAction fires only when the tween completes.
            transform.DOJump(Model.TargetPosition, Jump, 1, Model.CastingDuration).SetEase(TravelSpeedCurve).OnComplete(() =>
            {
                onCastFinishedAction();
            });
        }


        public override void Execute(Action onExecutionFinished)
        {
            var sequence = DOTween.Sequence();

            sequence.AppendCallback(() =>
            {
                TravelParticles.gameObject.SetActive(false);
                TravelParticles.Stop();
                
                AreaParticles.Play();
            });

            sequence.AppendCallback(() =>
            {
                // No finish callback is given, so the area's end is not observed and completion
                // comes from _duration alone.
                FireArea.Play(null);
                // Shown at the landing point with the same radius, damage amount and damage type
                // as the area.
                _battleController.Explosions.Show(_explosionType, transform.position, Model.Radius, this, Model.DamageAmount, Model.DamageType, Model.Faction, true);
            });
            
            sequence.AppendInterval(_duration);

            sequence.AppendCallback(() => { onExecutionFinished(); });
            
            sequence.Play();
        }

        public override void Tick(double time, float deltaTime)
        {
            FireArea.Tick(time, deltaTime);
        }
    }
}
