// Stand-in for the Unity engine (UnityEngine.Animation, AnimationClip, AnimationState, AudioSource, AudioClip): clips are kept and "play" for their length in game time; nothing is animated or heard.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8,
        Clamp = 1,
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4,
    }

    /// <summary>
    /// In Unity, length is read-only and comes from the clip's curves, and empty means the clip has
    /// no curves. Here length is set by hand, and empty only means a length of zero or less.
    /// </summary>
    public class AnimationClip : Object
    {
        public AnimationClip() { name = string.Empty; }

        public float length { get; set; }
        public bool legacy { get; set; } = true;
        public WrapMode wrapMode { get; set; } = WrapMode.Default;
        public bool empty => length <= 0f;
    }

    /// <summary>One clip's playback on an Animation.</summary>
    public class AnimationState : IEquatable<AnimationState>
    {
        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; set; }
        public AnimationClip clip { get; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float speed { get; set; } = 1f;
        /// <summary>
        /// This stub never advances it, unlike Unity, where it grows while the state plays. Start
        /// and Stop only reset it to 0.
        /// </summary>
        public float time { get; set; }
        public WrapMode wrapMode { get; set; } = WrapMode.Default;
        public int layer { get; set; }
        public float length => clip != null ? clip.length : 0f;

        internal float startTime;

        public bool Equals(AnimationState other) => ReferenceEquals(this, other);
    }

    /// <summary>Legacy animation player: clips by name; a played clip counts as playing for its length.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_States = new List<AnimationState>();
        private AnimationClip m_Clip;

        public AnimationClip clip
        {
            get => m_Clip;
            set => m_Clip = value;
        }

        public WrapMode wrapMode { get; set; } = WrapMode.Default;

        public AnimationState this[string name] => Find(name);

        private AnimationState Find(string name) => m_States.Find(s => s.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) throw new NullReferenceException("AddClip: clip is null");
            RemoveClip(newName);
            m_States.Add(new AnimationState(newName, clip));
        }

        public void RemoveClip(string clipName) => m_States.RemoveAll(s => s.name == clipName);

        public void RemoveClip(AnimationClip clip) => m_States.RemoveAll(s => s.clip == clip);

        public AnimationClip GetClip(string name) => Find(name)?.clip;

        public int GetClipCount() => m_States.Count;

        /// <summary>Plays the default clip; false if there is none.</summary>
        public bool Play() => Play(PlayMode.StopSameLayer);

        public bool Play(PlayMode mode)
        {
            if (m_Clip == null) return false;
            AnimationState s = m_States.Find(x => x.clip == m_Clip);
            if (s == null)
            {
                s = new AnimationState(m_Clip.name, m_Clip);
                m_States.Add(s);
            }
            return Start(s);
        }

        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);

        public bool Play(string animation, PlayMode mode)
        {
            var s = Find(animation);
            if (s == null)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            return Start(s);
        }

        private bool Start(AnimationState s)
        {
            // Every other state is stopped, whatever the mode and layer. In Unity, StopSameLayer
            // leaves states on other layers playing.
            foreach (var other in m_States) other.enabled = false;
            s.enabled = true;
            s.weight = 1f;
            s.time = 0f;
            s.startTime = Time.time;
            return true;
        }

        public void Stop()
        {
            foreach (var s in m_States) { s.enabled = false; s.time = 0f; }
        }

        public void Stop(string name)
        {
            var s = Find(name);
            if (s != null) { s.enabled = false; s.time = 0f; }
        }

        /// <summary>A started clip plays for its length (looping clips until stopped).</summary>
        public bool isPlaying
        {
            get
            {
                foreach (var s in m_States) if (Running(s)) return true;
                return false;
            }
        }

        private bool Running(AnimationState s)
        {
            if (!s.enabled || !enabled) return false;
            WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : s.clip.wrapMode != WrapMode.Default ? s.clip.wrapMode : wrapMode;
            if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return true;
            float elapsed = (Time.time - s.startTime) * s.speed;
            if (elapsed >= s.length)
            {
                s.enabled = false;
                return false;
            }
            return true;
        }

        public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
    }

    public class AudioClip : Object
    {
        public AudioClip() { name = string.Empty; }

        public float length => frequency > 0 ? (float)samples / frequency : 0f;
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
    }

    /// <summary>Plays nothing; a played clip counts as playing for its length in game time.</summary>
    public class AudioSource : Behaviour
    {
        private float m_StartTime = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public float time { get; set; }
        public int priority { get; set; } = 128;

        public bool isPlaying
        {
            get
            {
                if (m_StartTime < 0f || clip == null) return false;
                if (loop) return true;
                // Pitch is ignored here, though in Unity a clip played at pitch 2 ends in half its
                // length.
                return Time.time - m_StartTime < clip.length;
            }
        }

        public void Play() => m_StartTime = Time.time;
        /// <summary>
        /// The delay is ignored. Unity waits that many samples of a 44.1 kHz clock before starting.
        /// </summary>
        public void Play(ulong delay) => Play();
        public void Stop() => m_StartTime = -1f;
        /// <summary>
        /// This acts as Stop. In Unity a paused source keeps its place, and UnPause resumes it.
        /// </summary>
        public void Pause() => m_StartTime = -1f;
    }
}
