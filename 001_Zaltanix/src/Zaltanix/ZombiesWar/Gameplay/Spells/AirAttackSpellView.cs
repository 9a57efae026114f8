/*
 * Runs a wide damage area centred on the world origin with a fixed 20-unit radius, damaging in
 * MaxHealthPercentage mode at Model.TicksPerSecond. Cast waits _damageStartDelay, then starts the
 * particles and the start sound and reports that casting is done. Execute starts the loop sound
 * and plays the area, and the area's end hands over to OnAreaFinish, which winds down sound and
 * particles before it reports completion. Audio comes from the injected AudioSystem, so
 * InjectDependencies has to run before Cast or Execute.
 */
using System;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Gameplay.Effects;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Spells
{
    public class AirAttackSpellView : SpellView
    {
        [Header("Parameters")]
        [SerializeField] private float _damageStartDelay;
        [SerializeField] private float _damageFinishDelay;
        
        [Header("References")]
        [SerializeField] private Area _area;
        [SerializeField] private ParticleSystem _particles;
        
        [Header("Sounds")]
        [SerializeField] private string _startSound;
        [SerializeField] private string _loopSound;
        [SerializeField] private string _finishSound;
        
        private AudioSystem _audioSystem;
        
        [Inject]
        public void InjectDependencies(AudioSystem audioSystem)
        {
            _audioSystem = audioSystem;
        }
        
        public override void Prepare()
        {
            // The model's target position is not used; the area always sits at the origin with
            // radius 20.
            transform.position = Vector3.zero;
            
            _area.Owner = this;
            _area.Faction = Model.Faction;
            
            _area.Angle = 360f;
            _area.Radius = 20f;
            _area.Duration = Model.Duration;
            _area.TicksPerSecond = Model.TicksPerSecond;
            
            _area.DamageEffectApplier.Mode = DamageEffectApplier.EDamageMode.MaxHealthPercentage;
            _area.DamageEffectApplier.Amount = Model.DamageAmount;
            _area.DamageEffectApplier.DamageType = Model.DamageType;
            
            _area.Initialize();
        }

        public override void Cast(Action onCastFinishedAction)
        {
            
            var sequence = DOTween.Sequence();
            
            // This interval is the sequence's only delay, so onCastFinishedAction fires
            // _damageStartDelay after Cast, together with the particles and the start sound.
            sequence.AppendInterval(_damageStartDelay);
            
            sequence.AppendCallback(() =>
            {
                _particles.Play();
                _audioSystem.Play(_startSound);
                onCastFinishedAction();
            });

            sequence.Play();
        }

        public override void Execute(Action onExecutionFinished)
        {
            _audioSystem.Play(_loopSound);
            // When the area finishes, OnAreaFinish stops the loop, plays the finish sound and
            // waits _damageFinishDelay before reporting completion.
            _area.Play(() => OnAreaFinish(onExecutionFinished));

        }

        public override void Tick(double time, float deltaTime)
        {
            _area.Tick(time, deltaTime);
        }

        private void OnAreaFinish(Action onExecutionFinish)
        {
            var sequence = DOTween.Sequence();
            
            sequence.AppendCallback(() =>
            {
                // The finish sound is started before the loop sound is stopped, both within the
                // same callback.
                _particles.Stop();
                _audioSystem.Play(_finishSound);
                _audioSystem.Stop(_loopSound);
            });
            
            // onExecutionFinish is reported _damageFinishDelay after the area ends, not at the
            // moment it ends.
            sequence.AppendInterval(_damageFinishDelay);

            sequence.AppendCallback(() =>
            {
                onExecutionFinish();
            });

            sequence.Play();
        }
    }
}
