/*
 * Connects an attack to the GameObject's Animator. Initialize caches the Animator once,
 * PlayAttackAnimation fires the configured trigger, and DoDamage forwards to whatever callback was
 * assigned to OnAnimationDoDamageEvent. Start runs Initialize, so the trigger is ignored until
 * then.
 */
using System;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Gameplay.Attack;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Attack
{
    [RequireComponent(typeof(Animator))]
    public class AttackPerformerAnimatorBinder : MonoBehaviour, IInitializable
    {
        [Header("Parameters")]
        [SerializeField] private string _attackTriggerName;
        
        public bool IsInitialized { get; private set; }
        
        /// <summary>
        /// This is write-only from outside, and assigning it replaces any earlier callback.
        /// DoDamage does nothing while it is null.
        /// </summary>
        public Action OnAnimationDoDamageEvent { private get; set; }
        
        private Animator _animator;
        private IAttackPerformer _attackPerformer;

        public void Initialize()
        {
            if (IsInitialized)
                return;

            IsInitialized = true;
            _animator = GetComponent<Animator>();
        }

        public void PlayAttackAnimation()
        {
            if (_animator == null)
                return;
            
            _animator.SetTrigger(_attackTriggerName);
        }

        public void DoDamage()
        {
            if (OnAnimationDoDamageEvent != null)
                OnAnimationDoDamageEvent();
        }

        private void Start()
        {
            Initialize();
        }
    }
}
