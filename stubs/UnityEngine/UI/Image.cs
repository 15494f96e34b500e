// Stand-in for Unity's UnityEngine.UI.Image: sprite and fillAmount, recorded.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _sprite;
        [SerializeField] private float _fillAmount = 1f;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; SetVerticesDirty(); }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            // The value is only recorded. Unlike a Filled Image in Unity, the quad's vertices stay
            // the same.
            set { _fillAmount = Mathf.Clamp01(value); SetVerticesDirty(); }
        }
    }
}
