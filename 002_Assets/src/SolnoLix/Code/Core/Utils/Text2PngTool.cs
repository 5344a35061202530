/*
 * Renders a string into a Texture2D on the CPU. A uGUI Text lays out the glyphs, then each glyph's
 * coverage is copied from the font atlas into the target texture. BuildTextTextureAsync prepares
 * the target and marks the mesh dirty. The next OnPopulateMesh call draws once and hands the
 * texture to the callback. Text color and background color are blended by the atlas alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Text2PngTool : Text
{

    /// <summary>
    /// Set by BuildTextTextureAsync and cleared in OnPopulateMesh, so each request paints once
    /// rather than on every mesh rebuild.
    /// </summary>
    bool _isRefreshTexture;
    private Texture2D _textTexure;
    private Action<Texture2D> _callback;
    private Text2PngData _data;
    /// <summary>
    /// width and height size the output texture; rect places the text inside it and also sets the
    /// Text's layout size.
    /// </summary>
    public class Text2PngData
    {
        public string text;
        public int width;
        public int height;
        public Rect rect;
        public Color backColor = Color.black;
        public Color textColor = Color.white;
    }
    public void Awark()
    {

    }
    /// <summary>
    /// 异步生成文本贴图
    /// </summary>
    /// <param name="data"></param>
    /// <param name="callback"></param>
    public void BuildTextTextureAsync(Text2PngData data, Action<Texture2D> callback)
    {
        if (this.font == null)
        {
    		this.font = AssetsLoadMgr.I.LoadSync("Font/TextToTexture", null) as Font;
        }
        _data = data;
        // The texture is reused when its size matches and otherwise recreated; either way it is
        // first filled with backColor.
        if (_textTexure == null || _textTexure.width != data.width || _textTexure.height != data.height)
            _textTexure = new Texture2D(data.width, data.height, TextureFormat.ARGB32, false);
        Color[] clear = new Color[data.width * data.height];
        for (int i = 0; i < clear.Length; i++)
            clear[i] = data.backColor;
        _textTexure.SetPixels(clear);
        rectTransform.sizeDelta = new Vector2(data.rect.width, data.rect.height);
        text = data.text;
        _isRefreshTexture = true;
        _callback = callback;
        // Drawing waits for the graphic rebuild triggered here, so the callback fires later, not
        // before this method returns.
        SetVerticesDirty();
    }

    /// <summary>
    /// 将Texture转换为Texture2D
    /// </summary>
    /// <param name="texture">源贴图</param>
    private Texture2D Texture2Texture2D(Texture texture)
    {
        // Blits the source into a temporary RenderTexture and reads it back into a new Texture2D,
        // so its pixels can be sampled on the CPU. The previously active RenderTexture is restored
        // and the temporary one released. The caller owns the returned copy and destroys it.
        Texture2D temp = new Texture2D(texture.width, texture.height, TextureFormat.ARGB32, false);
        RenderTexture temp1 = RenderTexture.active;
        RenderTexture temp2 = RenderTexture.GetTemporary(texture.width, texture.height, 32);
        Graphics.Blit(texture, temp2);
        RenderTexture.active = temp2;
        temp.ReadPixels(new Rect(0, 0, temp2.width, temp2.height), 0, 0);
        temp.Apply();
        RenderTexture.active = temp1;
        RenderTexture.ReleaseTemporary(temp2);
        return temp;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        base.OnPopulateMesh(vh);
        if (!_isRefreshTexture)
            return;
        _isRefreshTexture = false;
        Texture2D source = Texture2Texture2D(mainTexture);
        IList<UIVertex> verts = cachedTextGenerator.verts;
        // Each glyph is a quad of four vertices; index i+3 is taken as bottom-left and i+1 as
        // top-right.
        for (int i = 0; i < verts.Count; i+=4)
        {
            UIVertex p_left_bottom = verts[i + 3];
            UIVertex p_right_top = verts[i + 1];
            Vector2 center = (p_left_bottom.uv0 + p_right_top.uv0) / 2;
            int x0 = (int)p_left_bottom.position.x - 0;
            int x1 = (int)p_right_top.position.x - 0;
            int y0 = (int)p_left_bottom.position.y - 0;
            int y1 = (int)p_right_top.position.y - 0;
            // True when the glyph's UVs run the other way across the quad. In that case the
            // horizontal and vertical interpolation factors are swapped when mapping pixels to
            // atlas UVs.
            bool IsChange = verts[i].uv0.x > (verts[i + 2]).uv0.x;
            float w = p_right_top.uv0.x - p_left_bottom.uv0.x;
            float h = p_right_top.uv0.y - p_left_bottom.uv0.y;
            for (int j = x0; j < x1; j++)
            {
                // Pixels outside data.rect's width and height are skipped.
                if (j < 0 || j >= _data.rect.width) continue;
                for (int k = y0; k < y1; k++)
                {
                    if (k < 0 || k >= _data.rect.height) continue;
                    // Example: x0=10, x1=20 and j=15 give kv=0.5, sampling the atlas halfway
                    // across the glyph's UV width.
                    float kv = (float)1 * (j - x0) / (x1 - x0);
                    float kh = (float)1 * (k - y0) / (y1 - y0);
                    float x = p_left_bottom.uv0.x + w * (IsChange ? kh : kv);
                    float y = p_left_bottom.uv0.y + h * (IsChange ? kv : kh);
                    float alpha = source.GetPixelBilinear(x, y).a;
                    // Alpha 1 gives textColor and alpha 0 keeps backColor; the pixel is written
                    // offset by rect.x and rect.y in the texture.
                    Color resultColor = _data.textColor * alpha + _data.backColor * (1.0f - alpha);
                    _textTexure.SetPixel((int)_data.rect.x + j, (int)_data.rect.y + k, resultColor);
                }
            }
        }
        Destroy(source);
        if (_callback != null)
            _callback(_textTexure);
    }
}
