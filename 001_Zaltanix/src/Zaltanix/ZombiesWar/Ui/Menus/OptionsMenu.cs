using Zaltanix.ZombiesWar.Audio;
using UnityEngine;
using UnityEngine.UI;

namespace Zaltanix.ZombiesWar.Ui.Menus
{
    /// <summary>
    /// The settings screen: the music and sound effect switches, which mute through the audio
    /// system and come back as they were saved.
    /// </summary>
    public class OptionsMenu : ZombiesWarBasicMenu
    {
        [SerializeField] private Toggle _musicToggle, _fxToggle;
        [SerializeField] private Button _closeButton;

        protected override void DoInitialize()
        {
            base.DoInitialize();
            _closeButton.onClick.RemoveAllListeners();
            _closeButton.onClick.AddListener(GoToLastMainMenu);

            _musicToggle.onValueChanged.RemoveAllListeners();
            _fxToggle.onValueChanged.RemoveAllListeners();
            // A switch is on while its sound plays; the audio system saves -80 dB for a muted one.
            _musicToggle.isOn = PlayerPrefs.GetFloat(ZombiesWarAudioSystem.MusicMuteName, 0) == 0;
            _fxToggle.isOn = PlayerPrefs.GetFloat(ZombiesWarAudioSystem.SoundFxMuteName, 0) == 0;
            _musicToggle.onValueChanged.AddListener(on => ((ZombiesWarAudioSystem)_audioSystem).ToggleMusic(!on));
            _fxToggle.onValueChanged.AddListener(on => ((ZombiesWarAudioSystem)_audioSystem).ToggleSoundFX(!on));
        }
    }
}
