/*
 * Deals damage over time while an attack is held, ramping from zero up to the full damage.
 * PerformAttack resets the ramp and starts a sound sequence. Tick turns elapsed time into
 * fixed-length damage ticks and switches flame particles, and StopAttack ends the attack with a
 * closing sound. No damage is dealt unless the owner calls Tick each frame.
 */
using Zaltanix.ZombiesWar.Controllers;
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    public class ContinuosAttackPerformer : MonoBehaviour, IAttackPerformer
    {
        public CharacterGameplayController Owner { get; set;  }
        
        public CharacterGameplayController Target { get; set; }
        
        public bool IsAttacking { get; private set; }

        /// <summary>
        /// PerformAttack resets this to 0, so the ramp starts from zero whatever value is
        /// serialized.
        /// </summary>
        public float InitialDamage;
        
        public float FinalDamage;
        
        public float TimeToMaxDamage;
        
        /// <summary>
        /// This must be above zero for any damage to be dealt. Each tick deals one
        /// TicksPerSecond-th of the current per-second damage.
        /// </summary>
        public int TicksPerSecond;

        [Header("References")] 
        [SerializeField] private ParticleSystem[] _fireParticles;
        
        [SerializeField] private AudioSource _audioSource;
        
        [Header("Sounds")]
        [SerializeField] private AudioClip _startAttackSound;
        [SerializeField] private AudioClip _attackLoopSound;
        [SerializeField] private AudioClip _endAttackSound;
        
        /// <summary>
        /// This is the number of ticks in the ramp; it is used only to pick the particle stage.
        /// </summary>
        private int _totalCycles;
        private int _currentCycle;
        private float _cycleDuration;
        private float _elapsedTime;
        private Sequence _soundSequence;

        public void PerformAttack(CharacterGameplayController target, float damage)
        {
            if (!CharactersController.IsValid(target))
                return;

            Target = target;

            _elapsedTime = 0f;
            InitialDamage = 0;
            FinalDamage = damage;
            _currentCycle = 0;
            // Example: with TicksPerSecond 4 and TimeToMaxDamage 2, each tick lasts 0.25 s and the
            // ramp spans floor(2 / 0.25) = 8 ticks.
            _cycleDuration = CalculateCycleDuration(TicksPerSecond);
            _totalCycles = CalculateCycles(TimeToMaxDamage, TicksPerSecond);
            
            Owner.View.Attack(Target);

            IsAttacking = true;
            
            // The sequence is stored so StopAttack and Dispose can kill it; otherwise the loop
            // sound could still start after the attack ended.
            Sequence sequence = _soundSequence = DOTween.Sequence();
            sequence.AppendCallback(() => PlaySound(_startAttackSound));
            sequence.AppendInterval(0.36f);
            sequence.AppendCallback(() => PlaySound(_attackLoopSound, true));
            sequence.Play();
        }

        public void StopAttack()
        {
            Owner.View.StopAttack();
            
            _elapsedTime = 0f;
            IsAttacking = false;
            
            foreach (var fireParticle in _fireParticles)
            {
                fireParticle.Stop(true);
            }
            
            // Killed before the end sound plays, so a pending loop callback cannot replace it.
            _soundSequence?.Kill();
            StopSound();
            PlaySound(_endAttackSound);
        }
        
        public void Tick(double time, float deltaTime)
        {
            if (!IsAttacking)
                return;

            _elapsedTime += deltaTime;

            // Counts whole ticks since the attack started. The loop deals each tick not yet dealt,
            // so a long frame can deal several at once. Example: at 0.6 s with 0.25 s ticks,
            // cycleElapsed is 2, so ticks 0 and 1 are dealt in this call.
            int cycleElapsed = CalculateCyclesElpased(_elapsedTime, _cycleDuration);

            for (int cycle = _currentCycle; cycle < cycleElapsed; cycle++)
            {
                float duration = CalculateCycleTimePoint(cycle, _cycleDuration);
                // Damage for a tick uses its start time. With damage 40, 4 ticks per second and a
                // 2 s ramp, tick 0 deals 0, tick 4 (at 1 s) deals 5, and tick 8 onward deals 10,
                // which is 40 per second at full strength.
                float damage = CalculateDamage(duration, TimeToMaxDamage, InitialDamage, FinalDamage, TicksPerSecond);

                DoDamage(damage);
            }
            
            _currentCycle = cycleElapsed;
            
            ShowAttackParticles(_currentCycle);
        }

        public void DoDamage(float damage)
        {
            // Only validity is checked; ticks against an invalid target are dropped.
            if (!CharactersController.IsValid(Target))
                return;

            Target.ApplyDamage(Owner.View, damage, Owner.Model.DamageType);
        }

        private void ShowAttackParticles(int cycle)
        {
            // Spreads the ramp across the particle systems and plays one at a time. With 3 systems
            // and 8 ticks, tick 3 gives floor(0.375 * 3) = 1, and from tick 8 on the clamp holds
            // the last system.
            float elapsedPercentage = (float)cycle / (float)_totalCycles;
            int particleIndex = Mathf.FloorToInt(elapsedPercentage * _fireParticles.Length);
            
            particleIndex = Mathf.Clamp(particleIndex, 0, _fireParticles.Length - 1);
            
            for (int i = 0; i < _fireParticles.Length; i++)
            {
                if (i == particleIndex)
                    _fireParticles[i].Play(true);
                else
                    _fireParticles[i].Stop(true);
            }
        }
        
        private void PlaySound(AudioClip audioClip, bool loop = false)
        {
            _audioSource.clip = audioClip;
            _audioSource.loop = loop;
            _audioSource.Play();
        }

        private void StopSound()
        {
            _audioSource.Stop();
        }
        
        private static float CalculateDamage(float currentTime, float duration, float initialDamage, float finalDamage, int ticksPerSecond)
        {
            float t = Mathf.Clamp01(currentTime / duration);
            return Mathf.Lerp(initialDamage, finalDamage, t) / ticksPerSecond;
        }

        private static float CalculateCycleTimePoint(int cycle, float cycleDuration)
        {
            return cycle * cycleDuration;
        }

        private static int CalculateCyclesElpased(float currentTime, float cycleDuration)
        {
            return Mathf.FloorToInt(currentTime / cycleDuration);
        }

        private static int CalculateCycles(float duration, int cyclesPerSecond)
        {
            float cycleDuration = CalculateCycleDuration(cyclesPerSecond);
            return Mathf.FloorToInt(duration / cycleDuration);
        }

        private static float CalculateCycleDuration(int cyclesPerSecond)
        {
            return 1f / cyclesPerSecond;
        }
        
        public void Dispose()
        {
            Owner = null;
            Target = null;

            _soundSequence?.Kill();
            StopSound();
        }
    }
}
