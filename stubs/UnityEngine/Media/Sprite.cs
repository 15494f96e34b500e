// Stand-in for Unity's Sprite: a blank placeholder asset with a name.
namespace UnityEngine
{
    public sealed class Sprite : Object { }
}
