// Stands in for UnityEngine.ParticleSystem (play state and the module settings the code sets), Gradient and its keys.
using System;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private bool _playing;
        internal MinMaxGradient _startColor = new MinMaxGradient(Color.white), _colorOverLifetime = new MinMaxGradient(new Gradient());
        internal float _startSizeMultiplier = 1, _radius = 1;

        public bool isPlaying => _playing && gameObject.activeInHierarchy;

        [Obsolete("startColor property is deprecated. Use main.startColor instead.")]
        public Color startColor { get { return _startColor.color; } set { _startColor = new MinMaxGradient(value); } }

        // The modules are handles onto the system: setting a property on a copy changes the system.
        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        private ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        /// <summary>
        /// Play and Stop only set a flag here, on this system and by default its children; no
        /// particles are emitted or simulated, unlike Unity.
        /// </summary>
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p._playing = true; }
        public void Stop(bool withChildren = true) { foreach (var p in Systems(withChildren)) p._playing = false; }

        public struct MainModule
        {
            private readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public MinMaxGradient startColor { get { return _ps._startColor; } set { _ps._startColor = value; } }
            public float startSizeMultiplier { get { return _ps._startSizeMultiplier; } set { _ps._startSizeMultiplier = value; } }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem _ps;
            internal ShapeModule(ParticleSystem ps) { _ps = ps; }
            public float radius { get { return _ps._radius; } set { _ps._radius = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            private readonly ParticleSystem _ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { _ps = ps; }
            public MinMaxGradient color { get { return _ps._colorOverLifetime; } set { _ps._colorOverLifetime = value; } }
        }

        /// <summary>
        /// No mode is kept here; Unity's MinMaxGradient has a mode that its constructors set to
        /// Color or Gradient.
        /// </summary>
        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) : this() { this.color = color; }
            public MinMaxGradient(Gradient gradient) : this() { this.gradient = gradient; }
            public Color color { get; set; }
            public Gradient gradient { get; set; }
            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient(gradient);
        }
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    // The keys are copied in and out, so changing a returned array leaves the gradient as it was.
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] _colorKeys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        private GradientAlphaKey[] _alphaKeys = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public GradientColorKey[] colorKeys { get { return (GradientColorKey[])_colorKeys.Clone(); } set { _colorKeys = (GradientColorKey[])value.Clone(); } }
        public GradientAlphaKey[] alphaKeys { get { return (GradientAlphaKey[])_alphaKeys.Clone(); } set { _alphaKeys = (GradientAlphaKey[])value.Clone(); } }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }
    }
}
