// Stand-in for Unity's Canvas and CanvasRenderer (which keeps the tint that Graphic.CrossFade* animate).
using System;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour { }

    public sealed class CanvasRenderer : Component
    {
        [NonSerialized] private bool _set;
        [NonSerialized] private Color _color;

        public Color GetColor() { return _set ? _color : Color.white; }
        public void SetColor(Color color) { _color = color; _set = true; }

        public float GetAlpha() { return GetColor().a; }

        public void SetAlpha(float alpha)
        {
            Color c = GetColor();
            c.a = alpha;
            SetColor(c);
        }
    }
}
