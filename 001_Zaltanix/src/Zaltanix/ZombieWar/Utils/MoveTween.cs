/*
 * While enabled, moves and rotates the target back and forth between the from and to transforms,
 * in linear yoyo loops that never end. Disabling kills both tweens.
 */
using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombieWar.Utils
{
    public class MoveTween : MonoBehaviour
    {
        [SerializeField] private Transform target;
        [SerializeField] private Transform from;
        [SerializeField] private Transform to;
        [SerializeField] private float duration;
        private Tweener tween;
        private Tweener trot;

        private void OnEnable()
        {
            // The target is snapped to the from pose first, so each enable restarts the motion
            // from the same place.
            target.position = from.position;
            target.rotation = from.rotation;
            // A loop count of -1 repeats forever, and each leg takes duration seconds.
            this.tween = target.DOMove(to.position, duration).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);

            this.trot = target.DORotateQuaternion(to.rotation, duration).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        private void OnDisable()
        {
            if (this.tween != null)
            {
                // Kill stops both tweens before they are dropped. trot is
                // expected to be set whenever tween is.
                this.tween.Kill();
                this.trot.Kill();
                this.tween = null;
                this.trot = null;
            }
        }
    }
}
