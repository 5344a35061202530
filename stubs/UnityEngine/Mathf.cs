// Stand-in for UnityEngine.Mathf: the math helpers the game calls.
using System.Linq;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int Max(params int[] values) { return values.Length == 0 ? 0 : values.Max(); }
    }
}
