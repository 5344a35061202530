// Stand-in for UnityEngine.UI.VertexHelper and ListPool: the vertex list a graphic builds (kept, never drawn).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity, no index list is kept: vertices go in and out as one flat list.
    /// </summary>
    public class VertexHelper
    {
        private readonly List<UIVertex> _stream = new List<UIVertex>();

        public void Clear() { _stream.Clear(); }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(_stream);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            _stream.AddRange(verts);
        }
    }

    public static class ListPool<T>
    {
        private static readonly Stack<List<T>> s_Pool = new Stack<List<T>>();

        public static List<T> Get() { return s_Pool.Count > 0 ? s_Pool.Pop() : new List<T>(); }

        public static void Release(List<T> toRelease)
        {
            toRelease.Clear();
            s_Pool.Push(toRelease);
        }
    }
}
