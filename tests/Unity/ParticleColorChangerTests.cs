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
            gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0), new GradientColorKey(Color.green, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(0, 1) });
            changer.colorChangeList = new[] { new particleColorChanger.colorChange { colored_ParticleSystem = new[] { particles }, customer_Gradient = gradient } };

            Engine.Step();

            var color = particles.colorOverLifetime.color;
            Assert.Same(gradient, color.gradient);
            Assert.Equal(new Color(0.5f, 0.5f, 0, 0.5f), color.Evaluate(0.5f));
        }
    }
}
