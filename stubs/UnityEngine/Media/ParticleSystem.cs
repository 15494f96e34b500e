// Stand-in for Unity's ParticleSystem: no particles; it plays for duration seconds of scaled time unless it loops.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        public float emissionRate = 10f;
        public Color startColor = Color.white;
        public float startLifetime = 5f;
        public float startSpeed = 5f;
        public float startSize = 1f;
        public int maxParticles = 1000;

        [NonSerialized] private bool _running;
        [NonSerialized] private bool _paused;
        [NonSerialized] private float _startTime;
        [NonSerialized] private float _pausedElapsed;

        private float Elapsed { get { return _paused ? _pausedElapsed : Time.time - _startTime; } }

        public bool isPlaying { get { return _running && !_paused && (loop || Elapsed < duration); } }
        public bool isPaused { get { return _running && _paused; } }
        public bool isStopped { get { return !isPlaying && !isPaused; } }

        /// <summary>Seconds into the current cycle.</summary>
        public float time
        {
            get
            {
                if (!_running) return 0f;
                return loop && duration > 0f ? Elapsed % duration : Math.Min(Elapsed, duration);
            }
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.PlaySelf(); }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps._running = ps._paused = false; }

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.PauseSelf(); }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { }

        /// <summary>Fast-forwards t seconds (from the start when restart) and leaves the system paused, as in Unity.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                float from = restart || !ps._running ? 0f : ps.Elapsed;
                ps._running = true;
                ps._paused = true;
                ps._pausedElapsed = from + t;
            }
        }

        private ParticleSystem[] Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        private void PlaySelf()
        {
            if (_running && _paused)
            {
                _startTime = Time.time - _pausedElapsed;
                _paused = false;
            }
            else if (!isPlaying)
            {
                _running = true;
                _startTime = Time.time;
            }
        }

        private void PauseSelf()
        {
            if (!isPlaying) return;
            _pausedElapsed = Elapsed;
            _paused = true;
        }

        internal override void EngineEnable() { if (playOnAwake) PlaySelf(); }
        internal override void EngineDisable() { _running = _paused = false; }
    }
}
