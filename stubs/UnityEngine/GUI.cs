// Stand-in for the Unity engine: immediate-mode GUI (OnGUI); a button reports the click the host made inside its rect.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        internal static Vector2? PendingClick;
        public static GUISkin skin { get; internal set; } = new GUISkin();

        /// <summary>
        /// Box and DrawTexture draw nothing in this stub, unlike Unity, which renders them.
        /// </summary>
        public static void Box(Rect position, string text) { }
        public static void Box(Rect position, string text, GUIStyle style) { }
        public static void DrawTexture(Rect position, Texture image) { }

        public static bool Button(Rect position, string text) => Button(position, text, skin.button);

        /// <summary>
        /// The style is ignored in this stub, unlike Unity.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            if (PendingClick == null || !position.Contains(PendingClick.Value)) return false;
            PendingClick = null;
            return true;
        }
    }

    public sealed class GUISkin : Object
    {
        private readonly Dictionary<string, GUIStyle> _styles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);
        public GUIStyle box => GetStyle("box");
        public GUIStyle button => GetStyle("button");
        public GUIStyle label => GetStyle("label");

        public GUIStyle GetStyle(string styleName)
        {
            if (!_styles.TryGetValue(styleName, out var style)) _styles[styleName] = style = new GUIStyle { name = styleName };
            return style;
        }
    }

    public class GUIStyle
    {
        public string name { get; set; }
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}
