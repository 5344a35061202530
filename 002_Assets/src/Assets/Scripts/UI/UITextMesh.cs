/*
 * On Awake, loads the named font synchronously through the asset loader and applies it to the
 * attached TextMesh and its renderer.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class UITextMesh : MonoBehaviour
{
    public string _fontName;
    private TextMesh _textMesh;
    private Renderer render;
    private void Awake()
    {
        _textMesh = GetComponent<TextMesh>();
        render = GetComponent<Renderer>();
        if (_fontName != null)
        {
            Object obj = AssetsLoadMgr.I.LoadSync(_fontName, null);
            _textMesh.font = obj as Font;
            // The renderer needs the font's own material so the glyphs draw from the new font's
            // texture.
            render.material = _textMesh.font.material;
        }
    }
}
