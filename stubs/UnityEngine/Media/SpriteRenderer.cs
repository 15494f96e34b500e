// Stand-in for Unity's SpriteRenderer: records the sprite and tint.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
