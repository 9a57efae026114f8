/*
 * Checks the overtime banner's run. Show plays its sound through the AudioSystem, slides the
 * banner's RectTransform from y 300 to 0 over 0.5 s, and holds it for the duration given. When the
 * DOTween sequence completes it hides and slides back to 300. The audio system gets one FX
 * category and a 5 s clip named overtime, and the banner's private transition fields are set by
 * reflection before InjectDependencies and Initialize.
 */
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using Xunit;
using Zaltanix.Core.Game.Audio;
using ZombiesWar.Ui.Notifications;

namespace Zaltanix.Tests.Outside
{
    [Collection("Engine")]
    public class OvertimePhaseNotificationTests
    {
        /// <summary>
        /// Writes a private instance field by reflection; if the runtime type has no field of that
        /// name, the call throws.
        /// </summary>
        private static void Set(object o, string name, object value) =>
            o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);

        [Fact]
        public void ShowPlaysTheSoundSlidesInRestsThenHidesThroughTheSequencesOnComplete()
        {
            Engine.Reset();
            var audio = Engine.CreateSceneObject<AudioSystem>();
            audio.categoriesSetup = new[] { new AudioSystem.CategorySetup { category = AudioSystem.ECategory.FX, maxSimultaneousSounds = 1, Volume = 1 } };
            audio.audioLibrary = new[] { new AudioSystem.AudioLibrary { category = AudioSystem.ECategory.FX, clips = new[] { new AudioClip { name = "overtime", length = 5 } } } };
            audio.Initialize();

            var banner = Engine.CreateSceneObject<OvertimePhaseNotification>();
            var rect = banner.gameObject.AddComponent<RectTransform>();
            rect.anchoredPosition = new Vector2(0, 300);
            Set(banner, "_transitionDistance", 300f);
            Set(banner, "_transitionDuration", 0.5f);
            Set(banner, "_transitionEase", Ease.Linear);
            Set(banner, "_sound", "overtime");
            banner.InjectDependencies(audio);
            banner.Initialize();

            banner.Show(2f);
            for (int i = 0; i < 5; i++) Engine.Step(0.05f);

            Assert.True(banner.IsVisible);
            // Five 0.05 s frames make 0.25 s, half of the linear 0.5 s slide, so y is halfway from
            // 300 to 0.
            Assert.Equal(150f, rect.anchoredPosition.y, 2);
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "overtime");

            // IsVisible turns false as the 2 s run ends, with the banner still at y 0; the slide
            // back starts only after that.
            Assert.True(Engine.RunUntil(() => !banner.IsVisible, 100));
            Assert.InRange(Time.time, 1.99f, 2.06f);
            Assert.Equal(0f, rect.anchoredPosition.y, 2);

            // Ten more frames cover the 0.5 s slide back to the rest height of 300.
            for (int i = 0; i < 10; i++) Engine.Step(0.05f);
            Assert.Equal(300f, rect.anchoredPosition.y, 2);
        }
    }
}
