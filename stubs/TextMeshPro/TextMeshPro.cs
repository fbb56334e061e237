// Stand-in for TextMeshPro (namespace TMPro): texts and font assets, kept as state (text, colour, font), nothing drawn.
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
    }

    public abstract class TMP_Text : MonoBehaviour
    {
        // Height of one line of the stand-in's font, in world units.
        private const float LineHeight = 1f;

        [SerializeField] private string _text = string.Empty;
        [SerializeField] private Color _color = Color.white;
        [SerializeField] private TMP_FontAsset _font;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public bool isRightToLeftText { get; set; }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public float alpha
        {
            get { return _color.a; }
            set { _color.a = value; }
        }

        public TMP_FontAsset font
        {
            get { return _font; }
            set { _font = value; }
        }

        // The height the text takes: one line height per line, none when empty.
        public float renderedHeight
        {
            get { return string.IsNullOrEmpty(_text) ? 0f : _text.Split('\n').Length * LineHeight; }
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
