// Stand-in for the Unity engine (UnityEngine.Video.VideoPlayer): keeps its source and output settings; no video is decoded
// and no audio is played.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }

    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }

    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public sealed class VideoPlayer : Behaviour
    {
        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public string url { get; set; }
        public bool isLooping { get; set; }
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public VideoAudioOutputMode audioOutputMode { get; set; } = VideoAudioOutputMode.AudioSource;

        /// <summary>Number of audio tracks of the source; a URL source is taken as having one.</summary>
        public ushort audioTrackCount => (ushort)(source == VideoSource.Url && !string.IsNullOrEmpty(url) ? 1 : 0);

        /// <summary>Nothing is played, so the audio source is not kept.</summary>
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }
    }
}
