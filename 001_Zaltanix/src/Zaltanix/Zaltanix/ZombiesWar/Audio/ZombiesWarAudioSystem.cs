/*
 * Builds the pooled audio players and the clip lookup, and keeps the music and sound-effect mute
 * state. Initialize first checks that there are as many mixer bindings as category setups. It then
 * creates one child GameObject per category holding maxSimultaneousSounds AudioSources routed to
 * that category's mixer group. It indexes every library clip by name and applies the saved levels
 * to the two mixers. ToggleMusic and ToggleSoundFX both go through ToggleMixer, which sets the
 * mixer's exposed Volume parameter and saves the same value to PlayerPrefs, so the next Initialize
 * restores it.
 */
using System.Collections.Generic;
using Zaltanix.Core.Game.Audio;
using UnityEngine;
using UnityEngine.Audio;

namespace Zaltanix.ZombiesWar.Audio
{
    public class ZombiesWarAudioSystem : AudioSystem
    {
        [Header("Bind mixers")]
        public BindMixerNode[] mixerNodes;

        [SerializeField]
        private AudioMixer music;

        [SerializeField]
        private AudioMixer sound;

        public const string SoundFxMuteName = "MuteSoundFx";
        public const string MusicMuteName = "MuteMusic";

        public override void Initialize()
        {
            // Only the counts are compared; categories are matched to bindings later by
            // GetGroupECategory. On a mismatch Initialize returns here, so no pools or clip table
            // are built.
            if (mixerNodes.Length != categoriesSetup.Length)
            {
                Debug.LogError("#AudioSystem# mixer nodes legth != categoriesSetup length");
                return;
            }

            _audioPlayers = new Dictionary<ECategory, AudioSource[]>(categoriesSetup.Length);
            foreach (var node in categoriesSetup)
            {
                // None categories are logged and skipped, so they get no entry in _audioPlayers.
                if (node.category == ECategory.None)
                {
                    Debug.LogError("Audio system does not support the 'None' category. It's used for error checking, don't setup any sounds in that category");
                    continue;
                }

                var categoryObj = new GameObject(node.category.ToString());
                categoryObj.transform.SetParent(transform);

                // Each category gets a fixed pool; for example, maxSimultaneousSounds 3 creates
                // children named category_0 to category_2.
                var audioSources = new AudioSource[node.maxSimultaneousSounds];

                for (var j = 0; j < node.maxSimultaneousSounds; j++)
                {
                    var subCategoryObj = new GameObject(node.category + "_" + j);
                    subCategoryObj.transform.SetParent(categoryObj.transform);

                    var audioSource = subCategoryObj.AddComponent<AudioSource>();

                    audioSource.volume = node.Volume;
                    audioSource.bypassEffects = true;
                    audioSource.bypassReverbZones = true;
                    audioSource.playOnAwake = false;
                    audioSource.loop = false;
                    // A category without a binding falls back to the sound mixer's Master group.
                    audioSource.outputAudioMixerGroup = GetGroupECategory(node.category);

                    audioSources[j] = audioSource;
                }

                _audioPlayers.Add(node.category, audioSources);
            }

            _clips = new Dictionary<string, AudioClip>();

            for (var i = 0; i < audioLibrary.Length; i++)
            {
                foreach (var audioClip in audioLibrary[i].clips)
                {
                    // The first clip with a given name wins, and later duplicates from other
                    // libraries are ignored.
                    if (!_clips.ContainsKey(audioClip.name))
                    {
                        _clips.Add(audioClip.name, audioClip);
                    }
                }
            }

            //Load player preferences for both soundfx and sound
            float valueSfx = PlayerPrefs.GetFloat(SoundFxMuteName, 0);
            // The default of 0 is the unmuted level that ToggleMixer writes, so the mixers start
            // unmuted when nothing has been saved yet.
            sound.SetFloat("Volume", valueSfx);

            float valueSound = PlayerPrefs.GetFloat(MusicMuteName, 0);
            music.SetFloat("Volume", valueSound);
        }

        private AudioMixerGroup GetGroupECategory(ECategory category)
        {
            foreach (var bind in mixerNodes)
            {
                if (bind.category == category)
                    return bind.mixer;
            }

            // This is the fallback for unbound categories; indexing [0] requires the sound mixer
            // to have a group matching Master.
            return sound.FindMatchingGroups("Master")[0];
        }

        [System.Serializable]
        public struct BindMixerNode
        {
            public ECategory category;
            public AudioMixerGroup mixer;
        }

        public void ToggleMusic(bool mute)
        {
            ToggleMixer(MusicMuteName, mute, music);
        }

        public void ToggleSoundFX(bool mute)
        {
            ToggleMixer(SoundFxMuteName, mute, sound);
        }

        private static void ToggleMixer(string name, bool mute, AudioMixer mixer)
        {
            // Muting writes -80 and unmuting writes 0; Initialize reads these same saved values
            // back.
            float targetValue = -80f;

            if (!mute)
            {
                targetValue = 0f;
            }
            mixer.SetFloat("Volume", targetValue);
            // Each mixer is saved under its own key so the state survives restarts; Jingle also
            // reads the MuteMusic key.
            PlayerPrefs.SetFloat(name, targetValue);
        }
    }
}
