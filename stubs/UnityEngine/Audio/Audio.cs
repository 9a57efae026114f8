// Stands in for Unity's audio: AudioClip, AudioSource (plays silently, as long as its clip lasts), and the
// UnityEngine.Audio mixer (exposed parameters and named groups).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private double _startedAt = double.NaN;
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public float time => isPlaying ? (float)(Time._time - _startedAt) : 0;
        public bool isPlaying => !double.IsNaN(_startedAt) && clip != null && (loop || Time._time - _startedAt < clip.length);
        public void Play() => _startedAt = Time._time;
        public void Stop() => _startedAt = double.NaN;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> _groups = new List<AudioMixerGroup>();
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool SetFloat(string name, float value) { _parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);

        // A mixer holds a Master group; other groups the code asks for by path are made on first request.
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var name = string.IsNullOrEmpty(subPath) ? "Master" : subPath.Split('/').Last();
            var found = _groups.Where(g => g.name == name).ToArray();
            if (found.Length > 0) return found;
            var group = new AudioMixerGroup { name = name };
            _groups.Add(group);
            return new[] { group };
        }
    }
}
