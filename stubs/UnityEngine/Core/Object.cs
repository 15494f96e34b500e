// Stand-in for Unity's Object: identity, null-on-destroy, Destroy, Instantiate, DontDestroyOnLoad, FindObjectOfType.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [System.NonSerialized] private static int _nextId;
        [System.NonSerialized] private int _id = ++_nextId;
        [System.NonSerialized] private string _name = "";
        [System.NonSerialized] internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public int GetInstanceID() { return _id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return _id; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static void Destroy(Object o) { Destroy(o, 0f); }

        public static void Destroy(Object o, float t)
        {
            if (IsNull(o)) return;
            Engine.ScheduleDestroy(o, Time.time + t);
        }

        public static void DestroyImmediate(Object o)
        {
            if (IsNull(o)) return;
            Engine.DestroyNow(o);
        }

        public static void DontDestroyOnLoad(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T t in Engine.SceneObjects<T>()) return t;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(Engine.SceneObjects<T>()).ToArray();
        }
    }
}
