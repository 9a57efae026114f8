// Stands in for TextMesh Pro (TMPro): text components holding the text and style the code sets.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, Justified = 528,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Midline = 4610, Baseline = 2050
    }


    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = "";
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    // The world-space TextMeshPro lives on a plain Transform like a renderer, yet shares TMP_Text's members.
    public class TextMeshPro : TMP_Text { }
}
