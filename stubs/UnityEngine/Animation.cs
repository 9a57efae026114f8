// Stands in for Unity's animation parts: Animator (records its parameters and the current state), Animation (the playing clip),
// AnimationCurve (evaluates its keys as Hermite splines).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private string _state;
        private float _stateTime;

        public float speed { get; set; } = 1;

        public void SetTrigger(string name) => _triggers.Add(name);
        public void SetBool(string name, bool value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out var v) && (bool)v;
        public void SetFloat(string name, float value) => _parameters[name] = value;
        public float GetFloat(string name) => _parameters.TryGetValue(name, out var v) ? (float)v : 0f;
        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { _state = stateName; _stateTime = normalizedTime; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state);
        public void Update(float deltaTime) { }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;
        internal AnimatorStateInfo(string name) { _name = name; }
        public bool IsName(string name) => _name == name;
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        private string _playing;
        public AnimationClip clip { get; set; }
        public bool isPlaying => _playing != null;
        public bool IsPlaying(string name) => _playing == name;
        public bool Play() { _playing = clip?.name ?? ""; return true; }
        public bool Play(string animation) { _playing = animation; return true; }
        public void Stop() => _playing = null;
        public void Stop(string name) { if (_playing == name) _playing = null; }
    }


    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> _keys;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { _keys = keys.OrderBy(k => k.time).ToList(); }
        public Keyframe[] keys { get { return _keys.ToArray(); } set { _keys = value.OrderBy(k => k.time).ToList(); } }

        public float Evaluate(float time)
        {
            if (_keys.Count == 0) return 0;
            if (time <= _keys[0].time) return _keys[0].value;
            for (int i = 1; i < _keys.Count; i++)
            {
                var a = _keys[i - 1]; var b = _keys[i];
                if (time > b.time) continue;
                float dt = b.time - a.time;
                if (dt <= 0) return b.value;
                float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
                return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
            }
            return _keys[_keys.Count - 1].value;
        }
    }
}
