/*
 * Launches a projectile from the faction's main vehicle that hops along the x axis through points
 * past the target position, set by _jumps, and explodes on enemy contact or after the last hop.
 * Prepare picks left or right from the x offset between target and vehicle, sizes the trigger
 * sphere to Model.Radius and clears the three flags. Execute builds one sequence in which each hop
 * sets CanExplode, plays its sound, jumps, and then explodes if an enemy touched the collider
 * while explosions were allowed. OnTriggerEnter only sets ShouldExplode. Explode runs at most
 * once: it stops the travel particles, shows the explosion, reports completion and kills the
 * sequence.
 */
using System;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Controllers;
using Zaltanix.ZombiesWar.Controllers.Battle;
using Zaltanix.ZombiesWar.Gameplay.Explosions;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Gameplay.Spells
{
    public class ExplosiveTireSpellView : SpellView
    {
        /// <summary>
        /// One hop: Jump is the arc height passed to DOJump, ForwardDistance adds up along the
        /// travel direction, and Duration and SpeedCurve set the hop's timing and easing.
        /// </summary>
        [Serializable]
        public struct JumpSetting
        {
            public float Jump;
            public bool CanExplode;
            public float ForwardDistance;
            public float Duration;
            public AnimationCurve SpeedCurve;
            public string SoundName;
        }
        
        [Header("Parameters")]
        [SerializeField] private JumpSetting[] _jumps;

        [SerializeField] private ParticleSystem[] TravelParticles;
        
        private SphereCollider _collider;
        private Action _onFinishedAction;
        private Vector3 _forwardDirection;
        private Sequence _currentSequence;

        private BattleController _battleController;
        private AudioSystem _audioSystem;
        
        public bool CanExplode { get; private set; }
        public bool ShouldExplode { get; private set; }
        public bool HasExploded { get; private set; }
        
        [Inject]
        public void InjectDependencies(BattleController battleController, AudioSystem audioSystem)
        {
            _battleController = battleController;
            _audioSystem = audioSystem;
        }
        
        public override void Prepare()
        {
            transform.position = Model.Faction.MainVehicle.View.Body.position;

            // Only x is compared: a negative difference travels left, zero or positive travels
            // right.
            if ((Model.TargetPosition - Model.Faction.MainVehicle.View.Body.position).x < 0)
            {
                _forwardDirection = Vector3.left;
            }
            else
            {
                _forwardDirection = Vector3.right;
            }

            // A SphereCollider must sit on this same GameObject for the radius to be set.
            _collider = GetComponent<SphereCollider>();
            _collider.radius = Model.Radius;

            // Reset on every Prepare, so state from a previous run does not carry over.
            CanExplode = false;
            HasExploded = false;
            ShouldExplode = false;
        }

        public override void Cast(Action onCastFinishedAction)
        {
            onCastFinishedAction();
        }


        public override void Execute(Action onExecutionFinished)
        {
            _onFinishedAction = onExecutionFinished;
            
            _currentSequence = DOTween.Sequence();

            foreach (var effect in TravelParticles)
            {
                effect.Play();
            }

            // Hop points add up from the target: distances 2, 3 and 4 put the landings at target +
            // 2, + 5 and + 9 along the direction.
            var forwardSum = 0f;
            foreach (var jump in _jumps)
            {
                forwardSum += jump.ForwardDistance;
                // Each hop's landing point is fixed now, when the sequence is built.
                var pos = Model.TargetPosition + _forwardDirection * forwardSum;
                
                _currentSequence.AppendCallback(() =>
                {
                    // CanExplode follows the hop about to start; OnTriggerEnter ignores contacts
                    // during a hop whose CanExplode is false.
                    CanExplode = jump.CanExplode;
                    _audioSystem.Play(jump.SoundName);
                });
                
                _currentSequence.Append(transform.DOJump(pos, jump.Jump, 1, jump.Duration)
                    .SetEase(jump.SpeedCurve));

                _currentSequence.AppendCallback(() =>
                {
                    // Checked only after a hop lands, so a mid-hop contact waits for the landing;
                    // ShouldExplode stays set, so it can still fire after a later explodable hop.
                    if (CanExplode && ShouldExplode)
                    {
                        Explode();
                    }
                });
            }
            
            // Final forced explosion, whatever CanExplode value the last hop left.
            _currentSequence.AppendCallback(() =>
            {
                CanExplode = true;
                Explode();
            });
            
            _currentSequence.Play();
        }

        public override void Tick(double time, float deltaTime)
        {
        }

        /// <summary>
        /// Only arms the explosion, which then fires at the end of the current hop; it requires
        /// CanExplode, a valid character on the collider's own GameObject and a faction that is not
        /// friendly.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (!CanExplode)
            {
                return;
            }

            if (other == null)
            {
                return;
            }
            
            var targetController = other.GetComponent<CharacterGameplayController>();
            
            if (!CharactersController.IsValid(targetController))
            {
                return;
            }

            if (_battleController.Factions.AreFriends(Model.Faction, targetController.Model.Faction))
            {
                return;
            }

            ShouldExplode = true;
        }

        private void Explode()
        {
            if (!CanExplode)
            {
                return;
            }
            
            // With this guard, the explosion and the completion callback happen at most once per
            // Prepare.
            if (HasExploded)
            {
                return;
            }

            HasExploded = true;
            
            foreach (var effect in TravelParticles)
            {
                effect.Stop();
            }
            
            _battleController.Explosions.Show(Explosion.EType.Medium, transform.position, Model.Radius, this, Model.DamageAmount, Model.DamageType, Model.Faction, true);
            OnExplosionFinish();
            // Killing the sequence drops the remaining hops and the final forced-explosion
            // callback.
            _currentSequence.Kill();
        }

        private void OnExplosionFinish()
        {
            _onFinishedAction();
        }
    }
}
