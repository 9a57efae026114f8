/*
 * Checks that, after one frame, particleColorChanger sets the color-over-lifetime gradient of each
 * particle system in a colorChangeList entry to that entry's gradient.
 */
using UnityEngine;
using Xunit;

namespace Zaltanix.Tests.Unity
{
    [Collection("Engine")]
    public class ParticleColorChangerTests
    {
        [Fact]
        public void GivesEachListedParticleSystemItsGradientEveryFrame()
        {
            Engine.Reset();
            var changer = Engine.CreateSceneObject<particleColorChanger>();
            var particles = new GameObject("fx").AddComponent<ParticleSystem>();
            var gradient = new Gradient();
            changer.colorChangeList = new[] { new particleColorChanger.colorChange { colored_ParticleSystem = new[] { particles }, customer_Gradient = gradient } };

            Engine.Step();

            // Same checks that the module holds the very Gradient instance given, not merely an
            // equal one.
            Assert.Same(gradient, particles.colorOverLifetime.color.gradient);
        }
    }
}
