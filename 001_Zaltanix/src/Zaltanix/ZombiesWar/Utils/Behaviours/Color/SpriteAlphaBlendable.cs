/*
 * Fades the attached SpriteRenderer by rewriting the alpha of its color and keeping the RGB. Awake
 * caches the renderer through Initialize, which runs only once, and SetTransparency is ignored
 * until then.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteAlphaBlendable : MonoBehaviour, IAlphaBlendable, IInitializable, Zenject.IInitializable
    {
        public bool IsInitialized { get; private set; }

        private SpriteRenderer _renderer;


        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _renderer = GetComponent<SpriteRenderer>();

            IsInitialized = true;
        }

        public void SetTransparency(float alpha)
        {
            if (_renderer == null)
            {
                return;
            }

            // Color is a value type; changing .a on the getter's copy would not reach the
            // renderer, so a new color is built and assigned back.
            UnityEngine.Color newColor = new UnityEngine.Color(_renderer.color.r, _renderer.color.g, _renderer.color.b, alpha);

            _renderer.color = newColor;
        }

        private void Awake()
        {
            Initialize();
        }
    }
}
