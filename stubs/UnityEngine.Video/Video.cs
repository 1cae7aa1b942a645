// Stand-in for Unity's video player (UnityEngine.Video): a clip plays for its length; nothing is shown.
using System;
using StandIn;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length = 1;
        public VideoClip() { }
        public VideoClip(string name, double length) { this.name = name; this.length = length; }
    }
    public delegate void EventHandler(VideoPlayer source);
    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isLooping, playOnAwake = true, waitForFirstFrame = true;
        public float playbackSpeed = 1;
        public RenderTexture targetTexture;
        [NonSerialized] bool playing;
        [NonSerialized] double endsAt;
        public event EventHandler loopPointReached;
        public double time => playing ? Math.Max(0, (clip?.length ?? 0) - (endsAt - Engine.RealTime)) : 0;
        public double length => clip?.length ?? 0;
        public bool isPlaying => playing && Engine.RealTime < endsAt;
        public bool isPrepared => clip != null;
        public void Prepare() { }
        /// <summary>
        /// isLooping is ignored. Playback ends once, after the clip's length over playbackSpeed,
        /// and raises loopPointReached a single time. Unity restarts a looping clip and raises it
        /// at each loop.
        /// </summary>
        public void Play()
        {
            playing = true;
            endsAt = Engine.RealTime + (clip?.length ?? 0) / Math.Max(0.01f, playbackSpeed);
            var me = this;
            Engine.Schedule((float)((clip?.length ?? 0) / Math.Max(0.01f, playbackSpeed)), true, this, () => { if (me.playing && Engine.RealTime + 1e-6 >= me.endsAt) loopPointReached?.Invoke(me); });
        }
        public float[] directAudioVolume = new float[1] { 1 };
        public void SetDirectAudioVolume(ushort track, float volume) { if (track < directAudioVolume.Length) directAudioVolume[track] = volume; }
        public void Stop() => playing = false;
        public void Pause() => playing = false;
    }
}
