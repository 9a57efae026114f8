/*
 * Runs a heal zone. Prepare places the view at Model.InitialPosition and sets up HealArea with the
 * model's heal amount, radius, tick rate and duration, with damage zeroed. Cast moves the view to
 * the target position and finishes at once. Execute starts the particles and the area, which stops
 * the particles when it ends, and reports completion after _duration. Tick forwards frame time to
 * the area.
 */
using System;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Spells
{
    public class HealAreaSpellView : SpellView
    {
        [Header("Parameters")]
        [SerializeField] private float _duration;
        
        [Header("References")]
        public Area HealArea;
        [SerializeField] private ParticleSystem _particles;
        
        public override void Prepare()
        {
            transform.position = Model.InitialPosition;
            
            HealArea.Owner = this;
            HealArea.Faction = Model.Faction;

            HealArea.DamageEffectApplier.Amount = 0;

            HealArea.HealEffectApplier.Amount = Model.HealAmount;
            HealArea.Radius = Model.Radius;
            HealArea.TicksPerSecond = Model.TicksPerSecond;
            HealArea.Duration = Model.Duration;
            HealArea.IsOneShot = Model.IsOneShot;
            HealArea.DamageType = Model.DamageType;
            HealArea.Angle = 360f;
            HealArea.MaxTargets = 64;
            HealArea.Initialize();
        }
        
        public override void Cast(Action onCastFinishedAction)
        {
            // The view moves only here, so between Prepare and Cast it stays at the initial
            // position.
            transform.position = Model.TargetPosition;
            onCastFinishedAction();
        }


        public override void Execute(Action onExecutionFinished)
        {
            var sequence = DOTween.Sequence();
            
            sequence.AppendCallback(() =>
            {
                _particles.Play();
                
                HealArea.Play(() => _particles.Stop());
            });
            
            // Completion is timed by _duration, not by the area's end callback.
            sequence.AppendInterval(_duration);

            sequence.AppendCallback(() => { onExecutionFinished(); });
            
            sequence.Play();
        }

        public override void Tick(double time, float deltaTime)
        {
            HealArea.Tick(time, deltaTime);
        }
    }
}
