using System;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Health
{
    /// <summary>
    /// 부활 애니메이션 바인더. Animator Trigger 를 후킹하고 애니메이션 끝 이벤트로 콜백.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class ResurrectionAnimationBinder : MonoBehaviour
    {
        public string TriggerName;

        private Animator _animator;
        private Action _onFinished;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Resurrect(Action onFinished = null)
        {
            // A later call replaces a callback still waiting, so only the latest one runs.
            _onFinished = onFinished;
            _animator.SetTrigger(TriggerName);
        }

        // Animation Event 에서 호출.
        public void ResurrectionFinished()
        {
            // The callback stays set, so each further finish event calls it again.
            if (_onFinished != null) _onFinished();
        }
    }
}
