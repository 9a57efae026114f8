/*
 * Shows a cooldown on a set of images. Progress sets their fill amount, and the images use the
 * cooldown material while the value is below 1. Sound and material changes happen only when the
 * value crosses 1, and IsInCooldown tracks which side it is on.
 */
using Zaltanix.Core.Game.Audio;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Widgets
{
    public class CooldownWidget : MonoBehaviour
    {
        [SerializeField]
        private Image[] _fillableIcons;
        [SerializeField]
        private Image[] _colorableImages;
        [SerializeField]
        private Material _normalMaterial;
        [SerializeField]
        private Material _cooldownMaterial;
        [SerializeField]
        private bool _invertProgress;
        [Header("Sounds")]
        [SerializeField]
        private string _cooldownStartsSound;
        [SerializeField]
        private string _cooldownFinishesSound;

        private AudioSystem _audioSystem;

        [Inject]
        public void InjectDependencies(AudioSystem audioSystem)
        {
            _audioSystem = audioSystem;
        }

        public bool IsInCooldown { get; private set; }

        public void SetProgress(float value)
        {
            // Inversion affects only the fill, e.g. value 0.25 fills 0.75; the cooldown check
            // below uses the raw value.
            var progress = _invertProgress ? 1.0f - value : value;
            foreach (var icon in _fillableIcons)
            {
                icon.fillAmount = progress;
            }

            // Only crossings act: further values below 1 during a cooldown change the fill only
            // and don't replay the start sound.
            if (value < 1 && !IsInCooldown)
            {
                IsInCooldown = true;
                AsCooldown();
            }
            else if (value >= 1 && IsInCooldown)
            {
                IsInCooldown = false;
                AsNormal();
            }
        }

        public void AsCooldown()
        {
            AsGreyscale();
            // An empty or missing sound name means the change happens silently.
            if (!string.IsNullOrEmpty(_cooldownStartsSound))
            {
                _audioSystem.Play(_cooldownStartsSound);
            }
        }

        public void AsNormal()
        {
            AsColor();
            if (!string.IsNullOrEmpty(_cooldownFinishesSound))
            {
                _audioSystem.Play(_cooldownFinishesSound);
            }
        }

        /// <summary>
        /// Changes only the material; IsInCooldown and sounds are left alone when this is called
        /// directly.
        /// </summary>
        public void AsGreyscale()
        {
            foreach (var colorable in _colorableImages)
            {
                colorable.material = _cooldownMaterial;
            }
        }

        public void AsColor()
        {
            foreach (var colorable in _colorableImages)
            {
                colorable.material = _normalMaterial;
            }
        }
    }
}
