// Stand-in for UnityEngine's immediate-mode GUI (Unity can't be had here): nothing is drawn on a
// device. Each Box and DrawTexture of the last OnGUI pass is kept in GUI.drawn, so a run can read
// what is on the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        // One thing drawn: a box (text, and the style's background texture if any) or a texture.
        public class Drawn
        {
            public string kind;        // "Box" or "Texture"
            public Rect rect;
            public string text;
            public Texture texture;
            public Color color;
            public int fontSize;
        }

        public static readonly List<Drawn> drawn = new List<Drawn>();

        static GUISkin currentSkin = new GUISkin();

        public static Color color { get; set; } = Color.white;

        public static GUISkin skin
        {
            get { return currentSkin; }
        }

        public static void Box(Rect position, string text)
        {
            Box(position, text, currentSkin.box);
        }

        public static void Box(Rect position, string text, GUIStyle style)
        {
            drawn.Add(new Drawn
            {
                kind = "Box",
                rect = position,
                text = text,
                texture = style.normal.background,
                color = color,
                fontSize = style.fontSize
            });
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            drawn.Add(new Drawn { kind = "Texture", rect = position, texture = image, color = color });
        }

        // Called by the loop before each OnGUI pass: the screen is drawn afresh.
        internal static void BeginPass()
        {
            drawn.Clear();
            color = Color.white;
        }

        internal static void Reset()
        {
            drawn.Clear();
            color = Color.white;
            currentSkin = new GUISkin();
        }
    }

    public class GUISkin
    {
        public GUIStyle box { get; } = new GUIStyle();
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; } = new GUIStyleState();
        public int fontSize { get; set; }
    }

    public class GUIStyleState
    {
        public Texture2D background { get; set; }
    }

    public class RectOffset
    {
        public int top { get; set; }
    }
}
