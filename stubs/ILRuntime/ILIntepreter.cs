// Stand-in for ILRuntime's interpreter (ILRuntime.Runtime.Intepreter.ILIntepreter, the maker's spelling): the stack
// arithmetic and the object pushing and freeing that generated bindings call.
using System.Collections.Generic;
using ILRuntime.Runtime.Enviorment;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Intepreter
{
    public unsafe class ILIntepreter
    {
        public ILIntepreter(AppDomain domain) { AppDomain = domain; }

        public AppDomain AppDomain { get; }

        public static StackObject* Minus(StackObject* a, int b) { return a - b; }

        public void Free(StackObject* esp) { esp->Value = -1; }

        public static StackObject* PushObject(StackObject* esp, IList<object> mStack, object obj, bool isBox = false)
        {
            if (obj == null)
            {
                esp->Value = -1;
            }
            else
            {
                esp->Value = mStack.Count;
                mStack.Add(obj);
            }
            return esp + 1;
        }
    }
}
