// Stand-in for UnityEngine.U2D.SpriteAtlas: a set of sprites by name; a name it does not hold gives a blank
// sprite of that name, as the art is not here.
using System.Collections.Generic;

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();

        public int spriteCount { get { return _sprites.Count; } }
        public string tag { get { return name; } }

        public Sprite GetSprite(string name)
        {
            if (!_sprites.TryGetValue(name, out Sprite s)) _sprites[name] = s = new Sprite { name = name };
            return s;
        }

        public int GetSprites(Sprite[] sprites)
        {
            int i = 0;
            foreach (var s in _sprites.Values) { if (i >= sprites.Length) break; sprites[i++] = s; }
            return i;
        }

        public bool CanBindTo(Sprite sprite) { return sprite != null && _sprites.ContainsValue(sprite); }
    }
}
