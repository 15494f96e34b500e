// Stand-in for Unity's AudioClip: a blank placeholder clip whose length the host sets (default 1 s).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length = 1f;

        public AudioClip() { }
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }
}
