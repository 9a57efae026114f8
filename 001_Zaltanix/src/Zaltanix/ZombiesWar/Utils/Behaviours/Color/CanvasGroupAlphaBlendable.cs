/*
 * Fades the object's CanvasGroup, so the object and all its children change transparency together.
 * Awake fetches the group through Initialize, which runs only once, and SetTransparency does
 * nothing before that.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    [RequireComponent(typeof(CanvasGroup))]
    public class CanvasGroupAlphaBlendable : MonoBehaviour, IAlphaBlendable, IInitializable, Zenject.IInitializable
    {
        public bool IsInitialized { get; private set; }

        private CanvasGroup _canvasGroup;


        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _canvasGroup = GetComponent<CanvasGroup>();

            IsInitialized = true;
        }

        private void Awake()
        {
            Initialize();
        }


        public void SetTransparency(float alpha)
        {
            if (_canvasGroup == null)
            {
                return;
            }

            _canvasGroup.alpha = alpha;
        }
    }
}
