// Stand-in for Unity's SpriteRenderer: records the tint.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }
}
