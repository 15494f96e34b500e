// Stand-in for Unity's Renderer and its plain kinds: records state, draws nothing.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public string sortingLayerName = "Default";

        [NonSerialized] private Material _instance;

        /// <summary>Like Unity: the first read gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (_instance == null || sharedMaterial != _instance)
                {
                    _instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    _instance.name = (sharedMaterial != null ? sharedMaterial.name : "Default-Material") + " (Instance)";
                    sharedMaterial = _instance;
                }
                return _instance;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class ParticleSystemRenderer : Renderer { }
}
