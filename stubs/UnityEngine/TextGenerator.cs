// Stand-in for UnityEngine.TextGenerator: the vertices of laid-out text; nothing is laid out without a renderer.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextGenerator
    {
        private readonly List<UIVertex> _verts = new List<UIVertex>();

        public IList<UIVertex> verts { get { return _verts; } }
    }
}
