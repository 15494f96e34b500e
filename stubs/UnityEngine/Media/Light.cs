// Stand-in for Unity's Light: records color and intensity (enabled comes from Behaviour).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1f;
    }
}
