// Stand-in for UnityEngine.Object: the base of every engine object, with its name.
namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null); }
    }
}
