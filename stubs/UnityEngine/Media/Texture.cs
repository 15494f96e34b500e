// Stand-in for Unity's Texture and Texture2D: blank placeholder images.
namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture { }
}
