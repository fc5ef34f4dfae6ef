// Stand-in for Unity's UnityEngine.Video (VideoPlayer, VideoClip): no decoding; playback is a clock on the frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoAudioOutputMode { None, AudioSource, Direct, APIOnly }

    public class VideoClip : Object
    {
        public double length { get; set; }
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }

    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        // Host: the length in seconds of the video each reachable URL serves; any other URL fails to prepare.
        public static readonly Dictionary<string, double> Urls = new Dictionary<string, double>();

        [field: NonSerialized] public event EventHandler prepareCompleted;
        [field: NonSerialized] public event EventHandler loopPointReached;
        [field: NonSerialized] public event ErrorEventHandler errorReceived;

        public VideoClip clip { get; set; }
        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public double time { get; set; }
        /// <summary>
        /// Frames are counted at a fixed 30 per second here; Unity uses the video's own frame rate.
        /// </summary>
        public long frame { get { return (long)(time * 30); } set { time = value / 30.0; } }
        public bool isPrepared => prepared;
        public bool isPlaying => playing;

        [NonSerialized] bool prepared, playing, preparing, playWhenPrepared, ticking;
        [NonSerialized] double length;

        /// <summary>
        /// Both are ignored here, as no sound plays; in Unity they choose where each audio track
        /// goes.
        /// </summary>
        public void EnableAudioTrack(ushort trackIndex, bool enabled) { }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        public void Prepare()
        {
            if (preparing || isPlaying) return;
            prepared = false;
            preparing = true;
            Tick(true);
        }

        public void Play()
        {
            if (isPrepared)
            {
                if (time >= length) time = 0;
                playing = true;
                Tick(true);
            }
            else { playWhenPrepared = true; Prepare(); }
        }

        public void Stop()
        {
            playing = prepared = preparing = playWhenPrepared = false;
            time = 0;
            Tick(false);
        }

        void Tick(bool on)
        {
            if (on == ticking) return;
            ticking = on;
            if (on) Host.Frame += OnFrame; else Host.Frame -= OnFrame;
        }

        void OnFrame()
        {
            if (this == null || !enabled || !gameObject.activeInHierarchy) { Stop(); return; }
            if (preparing)
            {
                preparing = false;
                double len = 0;
                if (source == VideoSource.Url ? !Urls.TryGetValue(url ?? "", out len) : clip == null)
                {
                    Stop();
                    Host.Guard(() => errorReceived?.Invoke(this, source == VideoSource.Url ? "Cannot read file " + url : "No video clip set"));
                    return;
                }
                length = source == VideoSource.Url ? len : clip.length;
                prepared = true;
                playing = playWhenPrepared;
                if (!isPlaying) Tick(false);
                Host.Guard(() => prepareCompleted?.Invoke(this));
            }
            else if (isPlaying)
            {
                time += Time.deltaTime;
                if (time < length - 1e-4) return;
                time = length;
                playing = false;
                Tick(false);
                Host.Guard(() => loopPointReached?.Invoke(this));
            }
        }
    }
}
