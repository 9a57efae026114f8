/*
 * Scales a particle system's start size and emission shape radius relative to the values it had
 * when initialized. Initialize records those reference values once, from Start or an earlier
 * explicit call. SetSize needs Initialize to have run, since it uses the cached system. Each
 * toggle excludes one of the two values.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Particles
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleResizer : MonoBehaviour, IInitializable, Zenject.IInitializable
    {
        private ParticleSystem _particleSystem;
        private float _startReferenceSize;
        private float _shapeReferenceRadius;

        public bool ResizeStartSize = true;
        public bool ResizeShapeRadius = true;

        public void SetSize(float size)
        {
            if (ResizeStartSize)
            {
                ParticleSystem.MainModule main = _particleSystem.main;
                // Scaling is always from the stored reference, not the current value. Example: a
                // reference radius of 0.5 and SetSize(3) give 1.5, and SetSize(1) restores 0.5.
                main.startSizeMultiplier = _startReferenceSize * size;
            }

            if (ResizeShapeRadius)
            {
                ParticleSystem.ShapeModule shape = _particleSystem.shape;
                shape.radius = _shapeReferenceRadius * size;
            }
        }

        private void Start()
        {
            Initialize();
        }

        public bool IsInitialized { get; private set; }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _particleSystem = GetComponent<ParticleSystem>();
            _startReferenceSize = _particleSystem.main.startSizeMultiplier;
            _shapeReferenceRadius = _particleSystem.shape.radius;

            IsInitialized = true;
        }
    }
}
