using DG.Tweening;
using UnityEngine;

namespace Zaltanix.ZombiesWar.Gameplay
{
    /// <summary>
    /// The Archaeologist's view: turns to a direction and rolls its body to a point.
    /// </summary>
    public class ArchaeologistGameplayView : CharacterGameplayView
    {
        public Tween Look(Vector3 direction, float duration)
        {
            return transform.DORotateQuaternion(Quaternion.LookRotation(direction), duration);
        }

        public Tween Roll(Vector3 position, float duration)
        {
            if (animator != null) animator.SetTrigger("Roll");
            return Body.DOMove(position, duration);
        }
    }
}
