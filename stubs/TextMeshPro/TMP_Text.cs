// Stand-in for TextMeshPro (TMPro): TMP_Text and its two components, TextMeshProUGUI (in a canvas) and TextMeshPro
// (in the scene), and VertexGradient. They keep their text, font size and colour gradient so that what a view
// shows can be read back (nothing is drawn).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public struct VertexGradient
    {
        public Color topLeft;
        public Color topRight;
        public Color bottomLeft;
        public Color bottomRight;
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public virtual string text { get; set; }
        public float fontSize { get; set; } = 36f;
        public bool enableVertexGradient { get; set; }
        public VertexGradient colorGradient { get; set; } = new VertexGradient { topLeft = Color.white, topRight = Color.white, bottomLeft = Color.white, bottomRight = Color.white };
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TextMeshPro : TMP_Text { }
}
