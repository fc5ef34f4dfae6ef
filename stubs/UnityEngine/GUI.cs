// Stand-in for Unity's immediate-mode GUI (engine not available here): nothing is drawn; labels are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    public static class GUI
    {
        public static readonly List<string> Labels = new List<string>();
        /// <summary>
        /// Unity draws the text, but this stub draws nothing and only appends it to Labels,
        /// dropping the oldest entry so that at most 101 are kept.
        /// </summary>
        public static void Label(Rect position, string text) { if (Labels.Count > 100) Labels.RemoveAt(0); Labels.Add(text); }
        public static void Label(Rect position, string text, GUIStyle style) => Label(position, text);
    }

    public static class GUILayout
    {
        public static void Space(float pixels) { }
    }
}
