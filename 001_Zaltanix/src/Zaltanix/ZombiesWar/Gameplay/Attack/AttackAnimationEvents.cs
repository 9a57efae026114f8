/*
 * Exposes public hooks that an attack animation can call. The damage, throw, start and end moments
 * are forwarded to Action fields assigned by attack code. Other methods toggle a throwable object,
 * show or hide indexed particle effects, and play named sounds through the injected AudioSystem.
 * Start hides every AttackFx entry.
 */
using System;
using UnityEngine;
using Zaltanix.Core.Game.Audio;
using Zenject;

using Zaltanix.ZombiesWar.Utils;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    public class AttackAnimationEvents : MonoBehaviour
    {
        [Header("References")]
        public GameObject ThrowableObject;

        [Header("Fx")]
        public ParticleSystem[] AttackFx;

        [Header("Sounds")]
        public string[] AttackSounds;

        /// <summary>
        /// Each callback is invoked only when set; AreaAttackPerformer assigns OnDamage and clears
        /// it after one call.
        /// </summary>
        public Action OnStart;
        public Action OnEnd;
        public Action OnDamage;
        public Action OnThrow;

        AudioSystem _audioSystem;

        [Inject]
        public void InjectDependencies(
            AudioSystem audioSystem
            )
        {
            this._audioSystem = audioSystem;
        }

        void Start()
        {
            for (int i = 0; i < AttackFx.Length; i++)
            {
                HideAttackFx(i);
            }
        }

        public void DoDamage()
        {
            if (OnDamage != null)
            {
                OnDamage();
            }
        }

        public void Throw()
        {
            if (OnThrow != null)
            {
                OnThrow();
            }

        }

        public void ShowThrowable()
        {
            if (ThrowableObject == null)
            {
                return;
            }

            ThrowableObject.gameObject.SetActive(true);
        }

        public void HideThrowable()
        {
            if (ThrowableObject == null)
            {
                return;
            }

            ThrowableObject.gameObject.SetActive(false);
        }

        /// <summary>
        /// Indices outside 0 to AttackFx.Length - 1 and null entries are ignored. The GameObject is
        /// activated before Play because a particle system on an inactive object does not run.
        /// </summary>
        public void ShowAttackFx(int index)
        {
            if (index < 0)
            {
                return;
            }

            if (index >= AttackFx.Length)
            {
                return;
            }

            var _fx = AttackFx[index];
            if (_fx == null)
            {
                return;
            }

            _fx.gameObject.SetActive(true);
            _fx.Play(true);
        }

        /// <summary>
        /// Stops the particles before deactivating the object; Start calls this for every index to
        /// hide all effects.
        /// </summary>
        public void HideAttackFx(int index)
        {
            if (index < 0)
            {
                return;
            }

            if (index >= AttackFx.Length)
            {
                return;
            }

            var _fx = AttackFx[index];
            if (_fx == null)
            {
                return;
            }

            _fx.Stop(true);
            _fx.gameObject.SetActive(false);
        }

        /// <summary>
        /// Plays one name from AttackSounds, chosen by the Random extension.
        /// </summary>
        public void PlayAttackSound()
        {
            _audioSystem.Play(AttackSounds.Random());
        }

        public void PlaySound(string soundName)
        {
            _audioSystem.Play(soundName);
        }

        public void StartAttack()
        {
            if (OnStart != null)
            {
                OnStart();
            }
        }

        public void EndAttack()
        {
            if (OnEnd != null)
            {
                OnEnd();
            }
        }
    }
}
