// Stand-in for ILRuntime's AppDomain and its CLR binding delegates (ILRuntime.Runtime.Enviorment, the maker's
// spelling): the registrations that generated bindings make (method redirections, field getters and setters,
// instance and array makers) are kept by the member or type they are for.
using System;
using System.Collections.Generic;
using System.Reflection;
using ILRuntime.CLR.Method;
using ILRuntime.Runtime.Intepreter;
using ILRuntime.Runtime.Stack;

namespace ILRuntime.Runtime.Enviorment
{
    public unsafe delegate StackObject* CLRRedirectionDelegate(ILIntepreter intp, StackObject* esp, IList<object> mStack, CLRMethod method, bool isNewObj);
    public delegate object CLRFieldGetterDelegate(ref object target);
    public delegate void CLRFieldSetterDelegate(ref object target, object value);
    public delegate object CLRCreateDefaultInstanceDelegate();
    public delegate object CLRCreateArrayInstanceDelegate(int size);

    public class AppDomain
    {
        private readonly Dictionary<MethodBase, CLRRedirectionDelegate> _redirections = new Dictionary<MethodBase, CLRRedirectionDelegate>();
        private readonly Dictionary<FieldInfo, CLRFieldGetterDelegate> _getters = new Dictionary<FieldInfo, CLRFieldGetterDelegate>();
        private readonly Dictionary<FieldInfo, CLRFieldSetterDelegate> _setters = new Dictionary<FieldInfo, CLRFieldSetterDelegate>();
        private readonly Dictionary<Type, CLRCreateDefaultInstanceDelegate> _instanceMakers = new Dictionary<Type, CLRCreateDefaultInstanceDelegate>();
        private readonly Dictionary<Type, CLRCreateArrayInstanceDelegate> _arrayMakers = new Dictionary<Type, CLRCreateArrayInstanceDelegate>();

        // As in ILRuntime, a member the reflection lookup did not find (null) is not registered.
        public void RegisterCLRMethodRedirection(MethodBase mi, CLRRedirectionDelegate func)
        {
            if (mi != null) _redirections[mi] = func;
        }

        public void RegisterCLRFieldGetter(FieldInfo f, CLRFieldGetterDelegate getter)
        {
            if (f != null) _getters[f] = getter;
        }

        public void RegisterCLRFieldSetter(FieldInfo f, CLRFieldSetterDelegate setter)
        {
            if (f != null) _setters[f] = setter;
        }

        public void RegisterCLRCreateDefaultInstance(Type t, CLRCreateDefaultInstanceDelegate createDefaultInstance)
        {
            _instanceMakers[t] = createDefaultInstance;
        }

        public void RegisterCLRCreateArrayInstance(Type t, CLRCreateArrayInstanceDelegate createArray)
        {
            _arrayMakers[t] = createArray;
        }
    }
}
