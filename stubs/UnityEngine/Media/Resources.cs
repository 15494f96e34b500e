// Stand-in for Unity's Resources: Load gives a blank placeholder asset named after the path.
using System;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>A new T named after the path's last part; null for types that can't be made on their own (components, GameObjects).</summary>
        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject)
                || type.GetConstructor(Type.EmptyTypes) == null)
                return null;
            T asset = (T)Activator.CreateInstance(type);
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            return asset;
        }
    }
}
