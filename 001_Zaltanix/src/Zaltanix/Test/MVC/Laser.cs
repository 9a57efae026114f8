/*
 * Laser model holding a random color, and a view that applies that color to a particle system.
 */
using Zaltanix.Frameworks.MVC;
using UnityEngine;

namespace Zaltanix.Test.MVC {
    public class Laser : IModel {
        public string Id { get; set; }
        public Color Color;

        public Laser() {
            // The int overload excludes 255, so each channel is 0 to 254. Casting before dividing
            // avoids integer division; for example, 128 gives about 0.502.
            var r = (float)Random.Range(0, 255) / 255;
            var g = (float)Random.Range(0, 255) / 255;
            var b = (float)Random.Range(0, 255) / 255;

            Color = new Color(r, g, b);
        }
    }

    public class LaserView : View<Laser> {
        public ParticleSystem Particles;

        protected override void Show(Laser model) {
            Particles.startColor = model.Color;
        }
    }
}
