/*
 * Character view for a box. Damage plays the Damaged trigger, and death plays the Open trigger,
 * waits _openParticlesDelay seconds and then plays the open particles. Without an animator neither
 * happens, and no particles play.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay
{
    public class BoxGameplayView : CharacterGameplayView
    {
        [Header("Particles")]
        [SerializeField] private ParticleSystem _openParticles;
        [SerializeField] private float _openParticlesDelay;
        
        protected override void OnDamaged()
        {
            if (animator == null)
                return;

            animator.SetTrigger("Damaged");
        }

        protected override void OnDeath()
        {
            if (animator == null)
                return;

            Sequence sequence = DOTween.Sequence();
            sequence.AppendCallback(() => animator.SetTrigger("Open"));
            sequence.AppendInterval(_openParticlesDelay);
            sequence.AppendCallback(() =>
            {
                _openParticles.Play(true);
            });
            sequence.Play();
        }
    }
}
