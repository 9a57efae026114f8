/*
 * Recolors a particle system by replacing its main module's start color with one constant color;
 * the original start color is recorded at Initialize. With no ParticleSystem attached, Initialize
 * returns before setting IsInitialized. Paint then stays a no-op, and a later Initialize tries
 * again.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    public class ParticleMainColor : MonoBehaviour, IColorable, IInitializable, Zenject.IInitializable
    {
        private ParticleSystem _particleSystem;
        private ParticleSystem.MainModule _particleSettings;

        public bool IsInitialized { get; private set; }

        public UnityEngine.Color InitialColor { get; private set; }
        public UnityEngine.Color CurrentColor { get; private set; }

        public void Paint(UnityEngine.Color color)
        {
            if (!IsInitialized)
            {
                return;
            }

            // MainModule is a handle onto the live system, so assigning through the cached copy
            // changes the system itself. Only particles emitted afterwards take the new color.
            this._particleSettings.startColor = new ParticleSystem.MinMaxGradient(color);

            CurrentColor = color;
        }

        public void Initialize()
        {
            if (IsInitialized)
            {
                return;
            }

            _particleSystem = GetComponent<ParticleSystem>();
            if (_particleSystem == null)
            {
                return;
            }

            _particleSettings = _particleSystem.main;
            InitialColor = _particleSettings.startColor.color;
            CurrentColor = InitialColor;

            IsInitialized = true;
        }
    }
}
