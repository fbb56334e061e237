// Stand-in for TextMeshPro (namespace TMPro): texts and font assets, kept as state (text), nothing drawn.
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

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public bool isRightToLeftText { get; set; }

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
