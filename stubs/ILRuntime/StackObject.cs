// Stand-in for ILRuntime's StackObject (ILRuntime.Runtime.Stack): one slot of the interpreter's stack; a slot that
// holds an object keeps the object's index in the managed stack list (-1: none).
using System.Collections.Generic;
using ILRuntime.Runtime.Enviorment;

namespace ILRuntime.Runtime.Stack
{
    public struct StackObject
    {
        public int Value;

        public static unsafe object ToObject(StackObject* esp, AppDomain appdomain, IList<object> mStack)
        {
            return esp->Value < 0 || esp->Value >= mStack.Count ? null : mStack[esp->Value];
        }
    }
}
