// Stand-in for Unity's UnityEngine.UI.Text: the text string, recorded (no font, no glyphs).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? "";
                if (_text == value) return;
                _text = value;
                SetVerticesDirty();
            }
        }
    }
}
