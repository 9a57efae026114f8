/*
 * Checks that the options menu's music and effects toggles start from the mutes saved in
 * PlayerPrefs, and that flipping them saves new mutes through the audio system. The audio system
 * is bound as AudioSystem in a fresh DiContainer and injected into the menu before Initialize, so
 * the toggles read and write through it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zaltanix.Core.Game.Audio;
using Zaltanix.ZombiesWar.Audio;
using Zaltanix.ZombiesWar.Ui.Menus;
using Zenject;

namespace Zaltanix.Tests.Menus
{
    [Collection("Engine")]
    public class OptionsMenuTests
    {
        [Fact]
        public void TheSwitchesShowTheSavedMutesAndMuteThroughTheAudioSystem()
        {
            Engine.Reset();
            PlayerPrefs.DeleteAll();
            // The assertions treat a saved music value of -80 as muted; the effects key is left
            // unset, so its toggle should start on.
            PlayerPrefs.SetFloat(ZombiesWarAudioSystem.MusicMuteName, -80f);
            var audio = Engine.CreateSceneObject<ZombiesWarAudioSystem>("Audio");
            var options = Engine.CreateSceneObject<OptionsMenu>("OptionsMenu");
            var container = new DiContainer();
            container.Bind<AudioSystem>().FromInstance(audio);
            container.Inject(options);

            // As TaskInitAudio does at the menu scene's start.
            options.Initialize();
            var music = options.transform.Find("_musicToggle").GetComponent<Toggle>();
            var fx = options.transform.Find("_fxToggle").GetComponent<Toggle>();

            Assert.False(music.isOn);
            Assert.True(fx.isOn);

            // The asserts follow with no frame stepped, so setting isOn must save the mutes at
            // once: effects off stores -80 and music on stores 0.
            fx.isOn = false;
            music.isOn = true;

            Assert.Equal(-80f, PlayerPrefs.GetFloat(ZombiesWarAudioSystem.SoundFxMuteName));
            Assert.Equal(0f, PlayerPrefs.GetFloat(ZombiesWarAudioSystem.MusicMuteName));
            // Resets again so the objects made here do not carry into the next test that shares
            // the Engine collection.
            Engine.Reset();
        }
    }
}
