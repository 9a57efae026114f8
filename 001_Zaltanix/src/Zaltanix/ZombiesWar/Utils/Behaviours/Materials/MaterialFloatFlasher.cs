/*
 * Flashes a float shader property on the renderer's own material instance. A DOTween tween moves
 * the property toward _value over _flashDuration, using Ease.Flash with _flashCount as the flash
 * count. Initialize must run before Flash so the renderer is cached.
 */
using UnityEngine;
using Zenject;
using DG.Tweening;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Materials
{
    public class MaterialFloatFlasher : MonoBehaviour, IInitializable, Zenject.IInitializable
    {
        [SerializeField] private string _propertyName = "_DamagedIntensity";
        [SerializeField] private float _flashDuration = 0.1f;
        [SerializeField] private int _flashCount = 2;
        [SerializeField] private float _value;

        private Renderer _renderer;

        private Tween _currentTween;

        public bool IsInitialized { get; private set; }

        public void Flash()
        {
            // Finishing an unfinished tween first keeps two tweens from writing the same property
            // at once.
            if (_currentTween != null && !_currentTween.IsComplete())
            {
                _currentTween.Complete(true);
            }

            // Renderer.material gives this renderer its own instance, so other renderers sharing
            // the material do not flash.
            Material material = _renderer.material;

            _currentTween = DOTween.To(() => material.GetFloat(_propertyName), x => material.SetFloat(_propertyName, x), _value, _flashDuration)
                            .SetEase(Ease.Flash, _flashCount, 0);
        }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _renderer = GetComponent<Renderer>();
            IsInitialized = true;
        }
    }
}
