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
        public int maxParticles = 1000;

        [NonSerialized] private bool _running;
        [NonSerialized] private bool _paused;
        [NonSerialized] private float _startTime;
        [NonSerialized] private float _pausedElapsed;

        private float Elapsed { get { return _paused ? _pausedElapsed : Time.time - _startTime; } }

        /// <summary>
        /// Unity keeps a non-looping system playing until its last particles die, which can be
        /// after duration, but here it stops at duration.
        /// </summary>
        public bool isPlaying { get { return _running && !_paused && (loop || Elapsed < duration); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps.PlaySelf(); }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (ParticleSystem ps in Systems(withChildren)) ps._running = ps._paused = false; }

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

        internal override void EngineEnable() { if (playOnAwake) PlaySelf(); }
        internal override void EngineDisable() { _running = _paused = false; }
    }
}
