/*
 * UIAtlas returns a sprite for a name, drawing on three sources in priority order: a single fixed
 * _sprite, then a SpriteAtlas, then a texture cut up by the rectangles in _uvs. HasSpriteData
 * answers from _sprite and the _sprHash name list instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

[Serializable]
public class SpriteData
{
    public string name;       // Sprite name
    public int alignment;
    public Vector4 border;
    public Vector2 pivot;
    public Rect rect;         // Location 
}
public class UIAtlas : MonoBehaviour
{
	public string _name;
	public Sprite _sprite;
    public SpriteAtlas _sprAtlas;
	public Texture2D _tex2d;
	public List<string> _sprHash = new List<string>();
	public List<SpriteData> _uvs = new List<SpriteData>();

    public Sprite GetSpriteByName(string spriteName)
    {
        Sprite spr = null;
        // A fixed _sprite is returned for any requested name, so both the atlas and the _uvs
        // lookup are skipped.
        if (null != _sprite)
            return _sprite;
        if (null != _sprAtlas)
        {
            spr = _sprAtlas.GetSprite(spriteName);
            if (spr == null)
            {
                Utils.LogError("UIAtlas _sprAtlas null error " + _name + " " + spriteName);
            }
            return spr;
        }
        SpriteData spriteData = null;
        // The loop does not break, so with duplicate names the last match wins. Each call builds a
        // new Sprite at 100 pixels per unit, and null is returned when nothing matches.
        for (int i = 0; i < _uvs.Count; ++i)
        {
            if (_uvs[i].name.Equals(spriteName))
            {
                spriteData = _uvs[i];
                spr = Sprite.Create(_tex2d, spriteData.rect, spriteData.pivot, 100, 0, SpriteMeshType.Tight, spriteData.border);
                spr.name = _uvs[i].name;
            }
        }

        return spr;
    }

    public bool HasSpriteData(string spriteName)
    {
        if (_sprite != null && _sprite.name == spriteName)
            return true;
        // Only _sprHash is checked here, not _uvs or _sprAtlas.
        return _sprHash.Contains(spriteName);
    }
}
