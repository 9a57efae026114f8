/*
 * Checks that showing a second message while the first is still up restarts the bubble, so the
 * first run's one-second timer cannot hide the new message. The private _animator is read by
 * reflection, and its IsVisible flag is watched across frames of 0.05 s.
 */
using System.Reflection;
using UnityEngine;
using Xunit;
using Zaltanix.ZombiesWar.Utils.Localization;
using ZombiesWar.Ui.Widgets;

namespace Zaltanix.Tests.Outside
{
    [Collection("Engine")]
    public class MessageBubbleWidgetTests
    {
        [Fact]
        public void ANewMessageFinishesTheOldRunSoItsTimerCannotCloseTheNewOne()
        {
            Engine.Reset();
            var bubble = Engine.CreateSceneObject<MessageBubbleWidget>();
            var animator = (Animator)typeof(MessageBubbleWidget).GetField("_animator", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(bubble);

            bubble.Show("A", LocalizationSystem.ECategory.UI, 1f);
            for (int i = 0; i < 10; i++) Engine.Step(0.05f);
            Assert.True(animator.GetBool("IsVisible"));

            // At 0.5 s into A, showing B drops IsVisible at once.
            bubble.Show("B", LocalizationSystem.ECategory.UI, 1f);
            Assert.False(animator.GetBool("IsVisible"));

            // Fifteen frames later the clock is at 1.25 s, past the 1 s at which A's timer would
            // have ended, yet B is showing.
            for (int i = 0; i < 15; i++) Engine.Step(0.05f);
            Assert.True(animator.GetBool("IsVisible"));

            // Six more frames reach 1.55 s, by which B's own one-second run, begun at 0.5 s, has
            // hidden it.
            for (int i = 0; i < 6; i++) Engine.Step(0.05f);
            Assert.False(animator.GetBool("IsVisible"));
        }
    }
}
