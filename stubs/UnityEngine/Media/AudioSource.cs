// Stand-in for Unity's AudioSource: no sound; a clip plays for length / pitch seconds of scaled time unless it loops.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;
        public float spread;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        [SerializeField] private float _volume = 1f;

        [NonSerialized] private bool _playing;
        [NonSerialized] private float _startTime;     // Time.time when playback starts (later for PlayDelayed)
        [NonSerialized] private float _oneShotEnd;

        // Sources enabled with playOnAwake this frame: they play at the next frame unless a script
        // turned playOnAwake off in its Awake (SoundEffectsManager does).
        private static readonly List<AudioSource> s_AwakePending = new List<AudioSource>();

        static AudioSource()
        {
            Engine.OnFrame += PlayPendingOnAwake;
            Engine.OnReset += () => s_AwakePending.Clear();
        }

        public float volume { get { return _volume; } set { _volume = Mathf.Clamp01(value); } }

        private float Elapsed { get { return Time.time - _startTime; } }

        private float Duration { get { return pitch == 0f ? float.PositiveInfinity : clip.length / Math.Abs(pitch); } }

        private bool ClipPlaying { get { return _playing && clip != null && (loop || Elapsed < Duration); } }

        public bool isPlaying { get { return ClipPlaying || Time.time < _oneShotEnd; } }

        public float time
        {
            get
            {
                if (!_playing || clip == null || !(loop || Elapsed < Duration)) return 0f;
                float t = Math.Max(0f, Elapsed) * Math.Abs(pitch);
                return loop && clip.length > 0f ? t % clip.length : t;
            }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            _playing = clip != null;
            _startTime = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }

        /// <summary>
        /// volumeScale is ignored here, while Unity scales the one-shot's volume by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) { Debug.LogError("PlayOneShot was called with a null AudioClip."); return; }
            float end = Time.time + (pitch == 0f ? float.PositiveInfinity : clip.length / Math.Abs(pitch));
            _oneShotEnd = Math.Max(_oneShotEnd, end);
        }

        public void Stop()
        {
            _playing = false;
            _oneShotEnd = 0f;
        }

        internal override void EngineEnable()
        {
            if (playOnAwake) s_AwakePending.Add(this);
        }

        internal override void EngineDisable()
        {
            s_AwakePending.Remove(this);
            Stop();
        }

        private static void PlayPendingOnAwake()
        {
            AudioSource[] pending = s_AwakePending.ToArray();
            s_AwakePending.Clear();
            foreach (AudioSource source in pending)
                if (source != null && source.playOnAwake && source.isActiveAndEnabled && !source.isPlaying) source.Play();
        }
    }
}
