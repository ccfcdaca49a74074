// Stand-in for the Unity engine (UnityEngine.Video.VideoPlayer): keeps its source and output settings and a playing flag; no
// video is decoded.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public sealed class VideoPlayer : Behaviour
    {
        private readonly Dictionary<ushort, AudioSource> m_AudioTargets = new Dictionary<ushort, AudioSource>();
        private bool m_Playing;
        private bool m_Prepared;

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public string url { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool waitForFirstFrame { get; set; } = true;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public Renderer targetMaterialRenderer { get; set; }
        public string targetMaterialProperty { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Camera targetCamera { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.AudioSource;
        public float playbackSpeed { get; set; } = 1f;
        public double time { get; set; }
        public long frame { get; set; } = -1;

        /// <summary>Number of audio tracks of the source; a URL source is taken as having one.</summary>
        public ushort audioTrackCount => (ushort)(source == VideoSource.Url && !string.IsNullOrEmpty(url) ? 1 : 0);

        public bool isPlaying => m_Playing && enabled;
        public bool isPaused => !m_Playing && m_Prepared;
        public bool isPrepared => m_Prepared;

        public void SetTargetAudioSource(ushort trackIndex, AudioSource source)
        {
            m_AudioTargets[trackIndex] = source;
        }

        public AudioSource GetTargetAudioSource(ushort trackIndex)
        {
            AudioSource s;
            return m_AudioTargets.TryGetValue(trackIndex, out s) ? s : null;
        }

        public void Prepare() { m_Prepared = true; }

        public void Play()
        {
            m_Prepared = true;
            m_Playing = true;
        }

        public void Pause() { m_Playing = false; }

        public void Stop()
        {
            m_Playing = false;
            m_Prepared = false;
            time = 0;
            frame = -1;
        }
    }
}
