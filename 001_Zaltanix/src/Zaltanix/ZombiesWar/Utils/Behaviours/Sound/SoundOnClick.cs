/*
 * Plays the named sound through the injected audio system whenever the UI element receives a
 * pointer click. Without injection the click is ignored.
 */
using Zaltanix.Core.Game.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Zaltanix.ZombiesWar.Utils.Behaviours.Sound
{
    public class SoundOnClick : MonoBehaviour, IPointerClickHandler
    {
        public string SoundName;

        private AudioSystem _audioSystem;

        [Inject]
        private void InjectDependencies(AudioSystem audioSystem)
        {
            _audioSystem = audioSystem;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if(_audioSystem == null)
            {
                return;
            }

            _audioSystem.Play(SoundName);
        }
    }
}
