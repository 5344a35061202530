// Stand-in for ILRuntime's CheckCLRTypes extension, which generated bindings call on a parameter's type to turn a
// value from the interpreter's stack into that CLR type. Here the stack holds CLR objects already; numbers are
// brought to the parameter's numeric or enum type.
using System;

namespace ILRuntime.Runtime
{
    public static class Extensions
    {
        public static object CheckCLRTypes(this Type pt, object obj)
        {
            if (obj == null || pt.IsInstanceOfType(obj)) return obj;
            if (pt.IsEnum) return Enum.ToObject(pt, obj);
            if (pt.IsPrimitive && obj is IConvertible) return Convert.ChangeType(obj, pt);
            return obj;
        }
    }
}
