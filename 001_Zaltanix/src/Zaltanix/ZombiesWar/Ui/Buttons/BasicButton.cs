/*
 * Plays a configured sound when the required Unity Button is clicked. Initialize caches the Button
 * and RectTransform and hooks the click handler. The audio system arrives separately through
 * Zenject method injection. An empty sound name makes clicks silent.
 */
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Utils.Behaviours;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zaltanix.ZombiesWar.Ui.Buttons
{
    [RequireComponent(typeof(Button))]
    public class BasicButton : MonoBehaviour, global::Zaltanix.ZombiesWar.Utils.Behaviours.IInitializable, Zenject.IInitializable
    {
        [SerializeField]
        private string _onClickSound;

        private Button _button;
        private AudioSystem _audioSystem;

        public bool IsInitialized { get; private set; }
        protected RectTransform RectTransform { get; private set; }

        public void Initialize()
        {
            // The class implements two Initialize interfaces, so this may be called more than
            // once; the flag keeps a second click listener from being added.
            if (IsInitialized)
            {
                return;
            }
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClick);
            RectTransform = GetComponent<RectTransform>();
            IsInitialized = true;
        }

        [Inject]
        public void InjectDependencies(AudioSystem audioSystem)
        {
            _audioSystem = audioSystem;
        }

        private void OnClick()
        {
            if (string.IsNullOrEmpty(_onClickSound))
            {
                return;
            }
            _audioSystem.Play(_onClickSound, AudioSystem.ECategory.FX, 1f);
        }
    }
}
