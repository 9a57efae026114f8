/*
 * Each tick, writes the Movable's current movement and rotation speeds into two Animator float
 * parameters, as fractions of their full values. Tick does nothing until Initialize has cached the
 * Animator, or while no Movable is assigned.
 */
using Zaltanix.ZombiesWar.Gameplay.Movement;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using Zaltanix.ZombiesWar.Utils.Data;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay.Movement
{
    [RequireComponent(typeof(Animator))]
    public class MovableAnimatorBinder : MonoBehaviour, ITickable, IInitializable, Zenject.IInitializable
    {
        [Header("Parameters")]
        [SerializeField]
        private string _speedParameter = null;

        [SerializeField]
        private string _rotationParameter = null;

        [Header("References")]
        [SerializeField]
        private Movable _movable = null;

        private Animator _animator;
        public bool IsInitialized { get; private set; }

        public void Tick(double networkTime, float deltaTime)
        {
            if (_movable == null)
            {
                return;
            }
            
            if (_animator == null)
            {
                return;
            }
            
            // Example: MovementSpeed 4 with CurrentMovementSpeed 2 gives 0.5; the ratio is 1 at
            // full speed and 0 on a finished path.
            var animationSpeed = _movable.CurrentMovementSpeed / _movable.MovementSpeed;
            var animationRotation = _movable.CurrentRotationSpeed / _movable.RotationSpeed;
            
            // A null or empty parameter name skips that parameter.
            if (!string.IsNullOrEmpty(_speedParameter))
            {
                _animator.SetFloat(_speedParameter, animationSpeed);
            }

            if (!string.IsNullOrEmpty(_rotationParameter))
            {
                _animator.SetFloat(_rotationParameter, animationRotation);
            }
        }

        /// <summary>
        /// Returns early if already initialized, so repeated calls only cache the Animator once.
        /// </summary>
        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _animator = GetComponent<Animator>();

            IsInitialized = true;
        }
        
    }
}
