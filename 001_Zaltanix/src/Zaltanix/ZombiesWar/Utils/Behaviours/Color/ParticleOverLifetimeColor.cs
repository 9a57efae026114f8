/*
 * Recolors a particle system's color-over-lifetime gradient to one flat color while keeping its
 * alpha keys, so fades over a particle's life are preserved. Initialize caches the system and
 * records the main module's start color as InitialColor. Paint ignores calls until Initialize has
 * run, and a missing ParticleSystem leaves the component uninitialized.
 */
using UnityEngine;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Color
{
    public class ParticleOverLifetimeColor : MonoBehaviour, IColorable, IInitializable, Zenject.IInitializable
    {
        private ParticleSystem _particleSystem;
        private ParticleSystem.MainModule _particleSettings;

        public UnityEngine.Color InitialColor { get; private set; }
        public UnityEngine.Color CurrentColor { get; private set; }

        public void Paint(UnityEngine.Color color)
        {
            if (!IsInitialized)
            {
                return;
            }

            ParticleSystem.ColorOverLifetimeModule colorModule = _particleSystem.colorOverLifetime;
            ParticleSystem.MinMaxGradient grad = colorModule.color;
            // A new gradient gets the same number of color keys at the same times, each set to the
            // requested color, while the alpha keys are copied unchanged. Example: keys at 0 and 1
            // running from white to red become two keys at 0 and 1, both in the new color.
            Gradient initGrad = new Gradient();

            GradientColorKey[] colorKeys = new GradientColorKey[grad.gradient.colorKeys.Length];

            GradientAlphaKey[] alphaKeys = new GradientAlphaKey[grad.gradient.alphaKeys.Length];

            for (int i = 0; i < grad.gradient.colorKeys.Length; i++)
            {
                colorKeys[i] = new GradientColorKey(color, grad.gradient.colorKeys[i].time);
            }

            for (int i = 0; i < grad.gradient.alphaKeys.Length; i++)
            {
                alphaKeys[i] = new GradientAlphaKey(grad.gradient.alphaKeys[i].alpha, grad.gradient.alphaKeys[i].time);
            }

            initGrad.SetKeys(colorKeys, alphaKeys);

            // Assigning through the module handle writes the gradient into the live system.
            colorModule.color = initGrad;
        }

        public bool IsInitialized { get; private set; }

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
