// Stand-in for UnityEngine.Sprites.DataUtility: a sprite's padding, inner and outer UVs and minimum size.
namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        /// <summary>
        /// Always zero here; Unity returns the sprite's padding inside its texture.
        /// </summary>
        public static Vector4 GetPadding(Sprite sprite) { return Vector4.zero; }
        public static Vector4 GetInnerUV(Sprite sprite)
        {
            Rect r = sprite.rect;
            Vector4 b = sprite.border;
            float w = sprite.texture != null ? sprite.texture.width : r.width, h = sprite.texture != null ? sprite.texture.height : r.height;
            return new Vector4((r.x + b.x) / w, (r.y + b.y) / h, (r.xMax - b.z) / w, (r.yMax - b.w) / h);
        }
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            Rect r = sprite.rect;
            float w = sprite.texture != null ? sprite.texture.width : r.width, h = sprite.texture != null ? sprite.texture.height : r.height;
            return new Vector4(r.x / w, r.y / h, r.xMax / w, r.yMax / h);
        }
        public static Vector2 GetMinSize(Sprite sprite) { return new Vector2(sprite.border.x + sprite.border.z, sprite.border.y + sprite.border.w); }
    }
}
