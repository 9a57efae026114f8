/*
 * Carries out an area attack for a character. PerformAttack configures the Area from the owner's
 * model, initializes it and starts the owner's attack animation. It then waits for the animation's
 * damage event to call DoDamage, which plays the area. When the area finishes, OnAreaFinish hides
 * the gizmo and ends the attack with the end sound. Tick must be called every frame to advance the
 * area's cycles, and an optional DOTween sequence plays a start clip followed by a looping clip.
 */
using System;

using UnityEngine;
using DG.Tweening;

using Zaltanix.ZombiesWar.Gameplay.Areas;
using Zaltanix.ZombiesWar.Controllers;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    public class AreaAttackPerformer : MonoBehaviour, IAttackPerformer, IDisposable
    {
        public CharacterGameplayController Owner { get; set; }
        public CharacterGameplayController Target { get; set; }

        #region Editor Parameters
        [Header("Parameters")]
        public float TicksPerSecond;

        [SerializeField]
        private bool _resizeAreaGizmo;
        #endregion

        #region Editor References
        [Header("References")]
        [SerializeField]
        private Area _area;

        [SerializeField]
        private AttackAnimationEvents _animationEvents;

        [SerializeField]
        private GameObject _areaGizmo;

        [SerializeField]
        private AudioSource _audioSource;
        #endregion

        #region Editor Sounds
        [Header("Sound")]
        [SerializeField]
        private bool _playSounds;
        [SerializeField]
        private AudioClip _startAttackSound;
        [SerializeField]
        private AudioClip _loopAttackSound;
        [SerializeField]
        private AudioClip _endAttackSound;
        #endregion

        private Sequence _soundSequence;

        #region IAttackPerformer Interface
        /// <summary>
        /// Returns without changing anything when the target fails CharactersController.IsValid.
        /// </summary>
        public void PerformAttack(CharacterGameplayController target, float damage)
        {
            if (!CharactersController.IsValid(target))
            {
                return;
            }

            this.Target = target;

            this._area.Owner = Owner.View;
            this._area.Faction = Owner.Model.Faction;

            this._area.Duration = Owner.Model.AttackInterval;
            this._area.TicksPerSecond = this.TicksPerSecond;

            this._area.Angle = Owner.Model.AttackAngle;
            this._area.Radius = Owner.Model.AttackRange + Owner.Model.ColliderWidth;

            // Damage is split across ticks. For example, 20 damage at 4 ticks per second deals 5
            // per tick, and with AttackInterval 1 the area runs 4 cycles for a total of 20.
            this._area.DamageEffectApplier.Amount = damage / this.TicksPerSecond;
            this._area.IsOneShot = Owner.Model.IsOneShot;
            this._area.DamageType = Owner.Model.DamageType;
            // Set before Initialize because Area sizes its target buffers from this value on its
            // first Initialize only.
            this._area.MaxTargets = 16;

            this._area.Initialize();

            // DoDamage runs when the animation reaches its damage event. It clears this handler,
            // so the area plays once per PerformAttack.
            this._animationEvents.OnDamage = DoDamage; 
            Owner.View.Attack(target);

            if( _playSounds == true )
            {
                Sequence mySequence = _soundSequence = DOTween.Sequence();
                mySequence.AppendCallback(() => { PlaySound(_startAttackSound, false); });
                // The loop clip begins after the start clip's full length; StopAttack or Dispose
                // kills the sequence if the attack ends first.
                mySequence.AppendInterval(_startAttackSound.length);
                mySequence.AppendCallback(() => { StopSound(); PlaySound(_loopAttackSound, true); });
                mySequence.Play();
            }
        }

        public void StopAttack()
        {
            this.Owner.View.StopAttack();

            _soundSequence?.Kill();
            StopSound();
            PlaySound(_endAttackSound, false);
        }
        #endregion

        public void Tick(double time, float deltaTime)
        {
            // Area.Tick returns immediately until DoDamage has called Play.
            this._area.Tick(time, deltaTime);
        }

        public void DoDamage()
        {
            if (this._areaGizmo != null)
            {
                if (this._resizeAreaGizmo)
                {
                    // Scales the gizmo to the area's diameter, matching the particle scaling in
                    // Area.Play.
                    this._areaGizmo.transform.localScale = (Vector3.one * this._area.Radius) * 2f;
                }

                this._areaGizmo.SetActive(true);
            }

            this._animationEvents.OnDamage = null;
            this._area.Play(OnAreaFinish);
        }

        public void Dispose()
        {
            _soundSequence?.Kill();
            StopSound();
            Owner = null;
            Target = null;
        }

        private void OnAreaFinish()
        {
            if (this._areaGizmo != null)
            {
                this._areaGizmo.SetActive(false);
            }

            StopAttack();
        }

        private void PlaySound(AudioClip audioClip, bool loop = false)
        {
            if (this._audioSource == null)
            {
                return;
            }

            if (audioClip == null)
            {
                return;
            }

            this._audioSource.clip = audioClip;
            this._audioSource.loop = loop;
            this._audioSource.Play();
        }

        private void StopSound()
        {
            if (this._audioSource == null)
            {
                return;
            }

            this._audioSource.Stop();
        }
    }
}
