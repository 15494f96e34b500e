// Stand-in for Unity's LineRenderer: keeps its points readable (GetPosition, vertexCount).
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        [SerializeField] private int _vertexCount = 2;
        [NonSerialized] private Vector3[] _positions;

        public int vertexCount { get { return _vertexCount; } }

        private Vector3[] Positions
        {
            get
            {
                // New points start at zero, unlike a fresh Unity line, whose second point is (0,
                // 0, 1).
                if (_positions == null || _positions.Length != _vertexCount) Array.Resize(ref _positions, _vertexCount);
                return _positions;
            }
        }

        public void SetVertexCount(int count) { _vertexCount = Math.Max(0, count); }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= _vertexCount) { Debug.LogError("LineRenderer.SetPosition index out of bounds!"); return; }
            Positions[index] = position;
        }

        public Vector3 GetPosition(int index) { return Positions[index]; }
    }
}
