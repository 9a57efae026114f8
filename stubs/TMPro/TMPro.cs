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

    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16 }

    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        private string _text = "";
        public virtual string text { get { return _text; } set { _text = value ?? ""; } }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36;
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;
        public bool richText { get; set; } = true;
        public bool enableAutoSizing { get; set; }
        public int maxVisibleCharacters { get; set; } = 99999;
        public float alpha { get { return color.a; } set { var c = color; c.a = value; color = c; } }
        public void SetText(string text) => this.text = text;
        public void SetText(string format, float arg0) => text = format.Replace("{0}", arg0.ToString());
        public void ForceMeshUpdate() { }
    }

    public class TextMeshProUGUI : TMP_Text { }

    // The world-space TextMeshPro lives on a plain Transform like a renderer, yet shares TMP_Text's members.
    public class TextMeshPro : TMP_Text { }
}
