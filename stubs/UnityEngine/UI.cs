// Stand-in for UnityEngine.UI (Unity can't be had here): no layout or drawing is done; the
// components keep the values the scripts set (text, colour, padding) so a run can read them back.
using System;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        Color graphicColor = Color.white;

        public virtual Color color
        {
            get { return graphicColor; }
            set { graphicColor = value; }
        }
    }

    public class Text : Graphic
    {
        string shown = string.Empty;

        public virtual string text
        {
            get { return shown; }
            set { shown = value; }
        }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public RectOffset padding { get; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public class LayoutRebuilder
    {
        // No layout is computed here, so there is nothing to rebuild.
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
        }
    }
}
