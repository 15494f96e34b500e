// Stand-in for Unity's Animator: records parameters and the current state (a trigger or Play names it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        /// <summary>The state the controller starts in (the host sets it).</summary>
        public string entryState = "";
        public float speed = 1f;

        [NonSerialized] private string _state;
        [NonSerialized] private float _normalizedTime;
        [NonSerialized] private Dictionary<string, object> _parameters;

        public string currentState { get { return _state ?? entryState; } }

        private Dictionary<string, object> Parameters
        {
            get { return _parameters ?? (_parameters = new Dictionary<string, object>()); }
        }

        /// <summary>
        /// Unity only sets a trigger parameter for the controller to act on, while here the
        /// trigger's name becomes the current state at once.
        /// </summary>
        public void SetTrigger(string name)
        {
            Play(name);
        }

        public void SetBool(string name, bool value) { Parameters[name] = value; }

        public bool GetBool(string name)
        {
            object value;
            return Parameters.TryGetValue(name, out value) && value is bool b && b;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            _state = stateName;
            _normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        /// <summary>A hash of 0 keeps the current state and only sets its time, as in Unity.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string name = currentState;
            // A nonzero hash becomes its decimal digits as the state name, so IsName with the name
            // that was hashed won't match it here.
            if (stateNameHash != 0) name = stateNameHash.ToString();
            Play(name, layer, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(currentState, _normalizedTime);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _name;
        private readonly float _normalizedTime;

        internal AnimatorStateInfo(string name, float normalizedTime) { _name = name; _normalizedTime = normalizedTime; }

        public float normalizedTime { get { return _normalizedTime; } }

        public bool IsName(string name) { return name == _name || name == "Base Layer." + _name; }
    }
}
