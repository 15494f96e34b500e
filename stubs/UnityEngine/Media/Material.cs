// Stand-in for Unity's Material: shader, color, texture tiling and float properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);
        public Vector2 mainTextureOffset;
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            color = source.color;
            mainTextureScale = source.mainTextureScale;
            mainTextureOffset = source.mainTextureOffset;
            _floats = new Dictionary<string, float>(source._floats);
        }

        public void SetFloat(string propertyName, float value) { _floats[propertyName] = value; }

        public float GetFloat(string propertyName)
        {
            float value;
            _floats.TryGetValue(propertyName, out value);
            return value;
        }
    }
}
