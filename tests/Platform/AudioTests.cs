/*
 * Checks ZombiesWarAudioSystem's music and effects mutes against its private AudioMixer fields,
 * music and sound. CreateAudioSystem resets the Engine and sets up an arena music category bound
 * to the mixer's Music group, an FX category with no group, and a library holding the TestMusic
 * resource. Each test calls Initialize itself after any changes. Mutes are checked both as each
 * mixer's exposed Volume parameter and as the PlayerPrefs value saved under the mute keys, which a
 * later system reads back at start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Audio;

namespace Zaltanix.Tests.Platform
{
    [Collection("Engine")]
    public class AudioTests
    {
        /// <summary>
        /// Passing firstRun false keeps PlayerPrefs, so mutes saved by a system built earlier in
        /// the same test carry over to this one.
        /// </summary>
        private static ZombiesWarAudioSystem CreateAudioSystem(bool firstRun = true)
        {
            Engine.Reset();
            if (firstRun)
            {
                PlayerPrefs.DeleteAll();
            }
            var audio = Engine.CreateSceneObject<ZombiesWarAudioSystem>();
            var music = Mixer(audio, "music");
            audio.categoriesSetup = new[]
            {
                new AudioSystem.CategorySetup { category = AudioSystem.ECategory.ARENA_MUSIC, maxSimultaneousSounds = 1, Volume = 1f },
                new AudioSystem.CategorySetup { category = AudioSystem.ECategory.FX, maxSimultaneousSounds = 2, Volume = 1f }
            };
            audio.mixerNodes = new[]
            {
                new ZombiesWarAudioSystem.BindMixerNode { category = AudioSystem.ECategory.ARENA_MUSIC, mixer = music.FindMatchingGroups("Music")[0] },
                new ZombiesWarAudioSystem.BindMixerNode { category = AudioSystem.ECategory.FX, mixer = null }
            };
            audio.audioLibrary = new[]
            {
                new AudioSystem.AudioLibrary { category = AudioSystem.ECategory.ARENA_MUSIC, clips = new[] { Resources.Load<AudioClip>("TestMusic") } }
            };
            return audio;
        }

        // The mixer the scene gives the audio system's field.
        private static AudioMixer Mixer(ZombiesWarAudioSystem audio, string mixerField) =>
            (AudioMixer)typeof(ZombiesWarAudioSystem).GetField(mixerField, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(audio);

        /// <summary>
        /// Reads the mixer's exposed Volume parameter, and fails the test if the mixer does not
        /// expose one.
        /// </summary>
        private static float Volume(ZombiesWarAudioSystem audio, string mixerField)
        {
            float value;
            Assert.True(Mixer(audio, mixerField).GetFloat("Volume", out value));
            return value;
        }

        [Fact]
        public void TheMusicKeyPlaysTheMusicOnItsMixerAndMutingSetsThatMixerToMinus80()
        {
            var audio = CreateAudioSystem();
            // A 120 s length keeps the track playing when it is checked after the 30 frames below.
            audio.audioLibrary[0].clips[0].length = 120f;
            var tester = Engine.CreateSceneObject<TestAudioSystem>();
            tester.audioSystem = audio;
            audio.Initialize();

            // Holding M for one frame asks TestAudioSystem to play the music; the key is released
            // before the frames run.
            Engine.SetKey(KeyCode.M, true);
            Engine.Step();
            Engine.SetKey(KeyCode.M, false);
            Engine.Run(30);

            // Single fails unless exactly one source is playing, so nothing but the music may be
            // heard.
            var playing = audio.GetComponentsInChildren<AudioSource>().Single(s => s.isPlaying);
            Assert.Equal("TestMusic", playing.clip.name);
            Assert.Equal("Music", playing.outputAudioMixerGroup.name);

            audio.ToggleMusic(true);

            Assert.Equal(-80f, Volume(audio, "music"));
            Assert.Equal(-80f, PlayerPrefs.GetFloat(ZombiesWarAudioSystem.MusicMuteName));
            // The effects mixer stays at 0, so muting music touches only its own mixer.
            Assert.Equal(0f, Volume(audio, "sound"));
        }

        [Fact]
        public void AMuteSavedInAnEarlierRunIsAppliedAtStart()
        {
            var earlier = CreateAudioSystem();
            earlier.Initialize();
            earlier.ToggleSoundFX(true);

            // Built again without clearing PlayerPrefs, so the new system finds the effects mute
            // saved just above, as a later session would.
            var audio = CreateAudioSystem(firstRun: false);
            audio.Initialize();

            Assert.Equal(-80f, Volume(audio, "sound"));
            Assert.Equal(0f, Volume(audio, "music"));
        }
    }
}
