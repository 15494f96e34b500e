// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: color, cross-fade tweens, vertices rebuilt on change.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color _color = Color.white;

        [NonSerialized] private CanvasRenderer _canvasRenderer;
        [NonSerialized] private List<UIVertex> _vertices;
        [NonSerialized] private Tween _tween;

        private static readonly List<Graphic> s_Tweening = new List<Graphic>();

        static Graphic()
        {
            Engine.OnFrame += StepTweens;
            Engine.OnReset += () => s_Tweening.Clear();
        }

        public Color color
        {
            get { return _color; }
            set
            {
                if (_color.Equals(value)) return;
                _color = value;
                SetVerticesDirty();
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (_canvasRenderer == null)
                {
                    _canvasRenderer = GetComponent<CanvasRenderer>();
                    if (_canvasRenderer == null) _canvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return _canvasRenderer;
            }
        }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>The vertex list built last (empty until the graphic is first enabled).</summary>
        public List<UIVertex> vertices { get { return _vertices ?? new List<UIVertex>(); } }

        // ---- vertices ----

        /// <summary>Rebuilds the vertex list now, if the graphic is awake and active.</summary>
        public virtual void SetVerticesDirty()
        {
            // The list is rebuilt at once on every call. Unity only marks the graphic dirty and
            // rebuilds it later, in the canvas update.
            if (!awoken || !IsActive()) return;
            List<UIVertex> list = new List<UIVertex>();
            OnFillVBO(list);
            foreach (BaseVertexEffect effect in GetComponents<BaseVertexEffect>())
                if (effect.enabled) effect.ModifyVertices(list);
            _vertices = list;
        }

        /// <summary>Default: a quad over the RectTransform's rect, colored with color.</summary>
        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
            RectTransform rt = rectTransform;
            Rect r = rt != null ? rt.rect : new Rect(0f, 0f, 0f, 0f);
            AddVertex(vbo, r.x, r.y, 0f, 0f);
            AddVertex(vbo, r.x, r.y + r.height, 0f, 1f);
            AddVertex(vbo, r.x + r.width, r.y + r.height, 1f, 1f);
            AddVertex(vbo, r.x + r.width, r.y, 1f, 0f);
        }

        private void AddVertex(List<UIVertex> vbo, float x, float y, float u, float v)
        {
            UIVertex vertex = new UIVertex();
            vertex.position = new Vector3(x, y, 0f);
            vertex.color = color;
            vertex.uv0 = new Vector2(u, v);
            vbo.Add(vertex);
        }

        internal override void EngineEnable() { SetVerticesDirty(); }

        // ---- cross fades (of the CanvasRenderer tint, not of color) ----

        private class Tween
        {
            public Color start, target;
            public float duration, elapsed;
            public bool unscaled, rgb, alpha;
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFade(new Color(0f, 0f, 0f, alpha), duration, ignoreTimeScale, false, true);
        }

        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFade(targetColor, duration, ignoreTimeScale, true, useAlpha);
        }

        // Like Unity's tween coroutine: a first step at once, then one per frame (unscaled time when
        // ignoreTimeScale); nothing happens on an inactive object, and deactivating it ends the fade.
        private void CrossFade(Color target, float duration, bool ignoreTimeScale, bool rgb, bool alpha)
        {
            _tween = null;
            if (!gameObject.activeInHierarchy) return;
            _tween = new Tween
            {
                start = canvasRenderer.GetColor(), target = target, duration = duration,
                unscaled = ignoreTimeScale, rgb = rgb, alpha = alpha
            };
            if (!s_Tweening.Contains(this)) s_Tweening.Add(this);
            if (!StepTween()) { _tween = null; s_Tweening.Remove(this); }
        }

        private bool StepTween()
        {
            Tween t = _tween;
            if (t.elapsed < t.duration)
            {
                t.elapsed += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                ApplyTween(Mathf.Clamp01(t.elapsed / t.duration));
                return true;
            }
            ApplyTween(1f);
            return false;
        }

        private void ApplyTween(float p)
        {
            Color c = Color.Lerp(_tween.start, _tween.target, p);
            if (!_tween.rgb) { c.r = _tween.start.r; c.g = _tween.start.g; c.b = _tween.start.b; }
            if (!_tween.alpha) c.a = _tween.start.a;
            canvasRenderer.SetColor(c);
        }

        private static void StepTweens()
        {
            foreach (Graphic g in s_Tweening.ToArray())
            {
                bool running = g != null && g._tween != null && g.gameObject.activeInHierarchy && g.StepTween();
                if (!running)
                {
                    if (!ReferenceEquals(g, null)) g._tween = null;
                    s_Tweening.Remove(g);
                }
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }
}
