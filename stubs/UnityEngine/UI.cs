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
        RectOffset groupPadding;

        // The group's own RectOffset, changed in place by the callers.
        public RectOffset padding
        {
            get
            {
                // A copy made by Instantiate may still share the original's RectOffset.
                if (groupPadding == null || !object.ReferenceEquals(groupPadding.owner, this))
                {
                    RectOffset own = new RectOffset();
                    own.top = groupPadding != null ? groupPadding.top : 0;
                    own.owner = this;
                    groupPadding = own;
                }
                return groupPadding;
            }
        }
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
