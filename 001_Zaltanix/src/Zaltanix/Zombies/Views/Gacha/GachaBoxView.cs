using UnityEngine;

namespace Zaltanix.Zombies.Views.Gacha
{
    /// <summary>
    /// The box the prizes come out of; its animator plays the drop, the shake and the opening.
    /// </summary>
    public class GachaBoxView : MonoBehaviour
    {
        [SerializeField] private Animator _animator;

        public void Drop()
        {
            _animator.SetTrigger("Drop");
        }

        public void Shake()
        {
            _animator.SetTrigger("Shake");
        }

        public void Open()
        {
            _animator.SetTrigger("Open");
        }
    }
}
