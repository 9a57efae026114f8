// Stands in for UnityEngine.ParticleSystem (play state and the module settings the code sets), Gradient and its keys.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }

    public class ParticleSystem : Component
    {
        private bool _playing;
        internal MinMaxGradient _startColor = new MinMaxGradient(Color.white), _colorOverLifetime = new MinMaxGradient(Color.white);
        internal float _startSizeMultiplier = 1, _startSpeedMultiplier = 1, _startLifetimeMultiplier = 5, _duration = 5, _radius = 1, _simulationSpeed = 1;
        internal bool _loop = true, _colorOverLifetimeEnabled;

        public bool isPlaying => _playing && gameObject.activeInHierarchy;
        public bool isPaused => false;

        [Obsolete("startColor property is deprecated. Use main.startColor instead.")]
        public Color startColor { get { return _startColor.color; } set { _startColor = new MinMaxGradient(value); } }

        public MainModule main => new MainModule(this);
        public ShapeModule shape => new ShapeModule(this);
        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        private ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play(bool withChildren = true) { foreach (var p in Systems(withChildren)) p._playing = true; }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting) { foreach (var p in Systems(withChildren)) p._playing = false; }
        public void Pause(bool withChildren = true) => Stop(withChildren);

        public struct MainModule
        {
            private readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public MinMaxGradient startColor { get { return _ps._startColor; } set { _ps._startColor = value; } }
            public float startSizeMultiplier { get { return _ps._startSizeMultiplier; } set { _ps._startSizeMultiplier = value; } }
            public float duration { get { return _ps._duration; } set { _ps._duration = value; } }
            public bool loop { get { return _ps._loop; } set { _ps._loop = value; } }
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
            public bool enabled { get { return _ps._colorOverLifetimeEnabled; } set { _ps._colorOverLifetimeEnabled = value; } }
            public MinMaxGradient color { get { return _ps._colorOverLifetime; } set { _ps._colorOverLifetime = value; } }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color) : this() { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; gradientMax = gradient; }
            public ParticleSystemGradientMode mode { get; set; }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Color color { get { return colorMax; } set { colorMin = colorMax = value; } }
            public Gradient gradientMax { get; set; }
            public Gradient gradient { get { return gradientMax; } set { gradientMax = value; } }
            public Color Evaluate(float time) => mode == ParticleSystemGradientMode.Gradient && gradientMax != null ? gradientMax.Evaluate(time) : Color.Lerp(colorMin, colorMax, time);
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

    [Serializable]
    public class Gradient
    {
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) };
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            var c = Interpolate(colorKeys.Select(k => (k.time, k.color)).ToArray(), time);
            var a = Interpolate(alphaKeys.Select(k => (k.time, new Color(k.alpha, 0, 0))).ToArray(), time);
            return new Color(c.r, c.g, c.b, a.r);
        }

        private static Color Interpolate((float t, Color v)[] keys, float time)
        {
            if (keys.Length == 0) return Color.white;
            keys = keys.OrderBy(k => k.t).ToArray();
            if (time <= keys[0].t) return keys[0].v;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].t) return Color.Lerp(keys[i - 1].v, keys[i].v, (time - keys[i - 1].t) / (keys[i].t - keys[i - 1].t));
            return keys[keys.Length - 1].v;
        }
    }
}
