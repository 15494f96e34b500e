// Stand-in for Unity's Shader: Shader.Find gives one named shader per name.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Found = new Dictionary<string, Shader>();

        static Shader() { Engine.OnReset += () => s_Found.Clear(); }

        /// <summary>
        /// Any name gives a shader here, while Unity gives null for a shader it can't find.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_Found.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_Found[name] = shader;
            }
            return shader;
        }
    }
}
