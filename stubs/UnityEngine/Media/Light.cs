// Stand-in for Unity's Light: records color (enabled comes from Behaviour).
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public Color color = Color.white;
    }
}
