// Stand-in for UnityEngine.UI.Text: keeps its string, font settings and alignment; its preferred size is measured
// from the string without its rich-text tags (a full-width character is fontSize wide, any other half of it; a line is fontSize high).
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, sizes come from no font metrics, rich-text tags are always stripped, and
    /// cachedTextGenerator is never filled from this text.
    /// </summary>
    public class Text : MaskableGraphic
    {
        private static readonly Regex s_Tags = new Regex(@"</?(b|i|color|size|material|quad)(=[^>]*)?>");

        private string _text = "";
        private readonly TextGenerator _generator = new TextGenerator();

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }

        public TextGenerator cachedTextGenerator { get { return _generator; } }

        public override Texture mainTexture { get { return font != null && font.material != null ? font.material.mainTexture : null; } }

        private string[] Lines()
        {
            return s_Tags.Replace(_text, "").Replace("\r", "").Split('\n');
        }

        private float CharWidth(char c) { return c >= '\u2E80' ? fontSize : fontSize * 0.5f; }

        private float LineWidth(string line)
        {
            float w = 0f;
            foreach (var c in line) w += CharWidth(c);
            return w;
        }

        public virtual float preferredWidth
        {
            get
            {
                float w = 0f;
                foreach (var line in Lines()) w = Mathf.Max(w, LineWidth(line));
                return w;
            }
        }

        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                bool wrap = horizontalOverflow == HorizontalWrapMode.Wrap && width > 0f;
                int count = 0;
                foreach (var line in Lines())
                {
                    count++;
                    if (!wrap) continue;
                    float x = 0f;
                    foreach (var c in line)
                    {
                        float cw = CharWidth(c);
                        if (x > 0f && x + cw > width) { count++; x = 0f; }
                        x += cw;
                    }
                }
                // Lines sit exactly fontSize apart; Unity's height also follows the font's line
                // height and lineSpacing.
                return count * fontSize;
            }
        }
    }
}
