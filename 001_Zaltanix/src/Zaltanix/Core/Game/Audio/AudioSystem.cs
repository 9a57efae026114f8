/*
 * Initialize must run before Play or Stop. It creates one child AudioSource under this object for
 * each allowed sound of each configured category, and indexes every library clip by name. The
 * public Play overloads find a clip's category by scanning the libraries and all end in the
 * private Play, which resets the chosen source's clip, volume, pitch and looping each time. Stop
 * works either by clip name across all categories or on a whole category.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zaltanix.Core.Game.Audio
{
    /// <summary>
    /// Plays clips from its library by name. Each category has a fixed number of sources, so at most
    /// that many of its sounds play at once; a HIGH priority sound takes the first source when all are
    /// busy, any other sound is then dropped.
    /// </summary>
    public class AudioSystem : MonoBehaviour, Zenject.IInitializable
    {
        public enum ECategory
        {
            None,
            FX,
            ARENA_MUSIC
        }

        public enum EPlayMode
        {
            ONCE,
            LOOP
        }

        public enum EPriority
        {
            LOW,
            HIGH
        }

        [Serializable]
        public struct CategorySetup
        {
            public ECategory category;
            public int maxSimultaneousSounds;
            public float Volume;
        }

        [Serializable]
        public struct AudioLibrary
        {
            public ECategory category;
            public AudioClip[] clips;
        }

        /// <summary>
        /// A category listed twice makes Initialize throw when it adds the second array to the
        /// dictionary.
        /// </summary>
        public CategorySetup[] categoriesSetup;
        public AudioLibrary[] audioLibrary;

        protected Dictionary<ECategory, AudioSource[]> _audioPlayers;
        protected Dictionary<string, AudioClip> _clips;

        public virtual void Initialize()
        {
            _audioPlayers = new Dictionary<ECategory, AudioSource[]>(categoriesSetup.Length);
            foreach (var node in categoriesSetup)
            {
                // A maxSimultaneousSounds of zero gives an empty array, and Play on that category
                // then does nothing.
                var audioSources = new AudioSource[node.maxSimultaneousSounds];
                for (var j = 0; j < node.maxSimultaneousSounds; j++)
                {
                    var sourceObj = new GameObject(node.category + "_" + j);
                    sourceObj.transform.SetParent(transform);
                    audioSources[j] = sourceObj.AddComponent<AudioSource>();
                    // Each Play overwrites this with the requested volume times the category
                    // volume.
                    audioSources[j].volume = node.Volume;
                    audioSources[j].playOnAwake = false;
                }
                _audioPlayers.Add(node.category, audioSources);
            }

            _clips = new Dictionary<string, AudioClip>();
            foreach (var library in audioLibrary)
            {
                foreach (var audioClip in library.clips)
                {
                    // Clip names are the keys, so when two clips share a name the first one listed
                    // is kept.
                    if (!_clips.ContainsKey(audioClip.name))
                    {
                        _clips.Add(audioClip.name, audioClip);
                    }
                }
            }
        }

        public void Play(string name)
        {
            Play(name, CategoryOf(name), 1f);
        }

        public void Play(string name, EPriority priority)
        {
            Play(name, CategoryOf(name), 1f, EPlayMode.ONCE, 1f, priority);
        }

        public void Play(string name, float pitch)
        {
            Play(name, CategoryOf(name), 1f, EPlayMode.ONCE, pitch);
        }

        public void Play(string name, ECategory category, float volume, EPlayMode playMode = EPlayMode.ONCE)
        {
            Play(name, category, volume, playMode, 1f);
        }

        private void Play(string name, ECategory category, float volume, EPlayMode playMode, float pitch,
            EPriority priority = EPriority.LOW)
        {
            AudioClip clip;
            AudioSource[] sources;
            // An empty name, an unknown clip, or a category with no sources makes the call do
            // nothing, silently.
            if (string.IsNullOrEmpty(name) || !_clips.TryGetValue(name, out clip) ||
                !_audioPlayers.TryGetValue(category, out sources) || sources.Length == 0)
            {
                return;
            }

            var source = Array.Find(sources, s => !s.isPlaying);
            if (source == null)
            {
                if (priority != EPriority.HIGH)
                {
                    return;
                }
                // The source at index zero is always the one taken over, even when it is playing a
                // looping sound.
                source = sources[0];
                source.Stop();
            }

            source.clip = clip;
            // For example, volume 0.5 in a category set to 0.8 plays at 0.4.
            source.volume = volume * VolumeOf(category);
            source.pitch = pitch;
            source.loop = playMode == EPlayMode.LOOP;
            source.Play();
        }

        public void Stop(string name)
        {
            foreach (var sources in _audioPlayers.Values)
            {
                foreach (var source in sources)
                {
                    // A source keeps its last clip after the clip ends, so finished sources also
                    // match here, and stopping them has no effect.
                    if (source.clip != null && source.clip.name == name)
                    {
                        source.Stop();
                    }
                }
            }
        }

        public void Stop(ECategory category)
        {
            AudioSource[] sources;
            if (_audioPlayers.TryGetValue(category, out sources))
            {
                foreach (var source in sources)
                {
                    source.Stop();
                }
            }
        }

        /// <summary>
        /// Returns the category of the first library that holds the name. A name in no library gets
        /// FX, though Play then finds no clip and does nothing.
        /// </summary>
        private ECategory CategoryOf(string name)
        {
            foreach (var library in audioLibrary)
            {
                if (Array.Exists(library.clips, clip => clip.name == name))
                {
                    return library.category;
                }
            }
            return ECategory.FX;
        }

        /// <summary>
        /// The first setup for the category wins; a category with no setup counts as full volume.
        /// </summary>
        private float VolumeOf(ECategory category)
        {
            foreach (var node in categoriesSetup)
            {
                if (node.category == category)
                {
                    return node.Volume;
                }
            }
            return 1f;
        }
    }
}
