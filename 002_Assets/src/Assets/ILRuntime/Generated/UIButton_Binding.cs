/*
 * Connects the UIButton type to the ILRuntime interpreter so that script calls on it go to the
 * static handlers in this class. Register takes an AppDomain and uses reflection to find the
 * Copy(Button) method, three sprite-info fields and the parameterless constructor. It registers a
 * handler for each of them, plus factories for default instances and arrays. The method and
 * constructor handlers read their arguments from the interpreter's evaluation stack, run the real
 * member and return the new stack top. The field handlers cast the boxed owner and value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ILRuntime.Runtime.Generated
{
    unsafe class UIButton_Binding
    {
        static private ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate copyRedirection;
        static private ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate disabledSpriteInfoGetter;
        static private ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate disabledSpriteInfoSetter;
        static private ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate highlightedSpriteInfoGetter;
        static private ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate highlightedSpriteInfoSetter;
        static private ILRuntime.Runtime.Enviorment.CLRFieldGetterDelegate pressedSpriteInfoGetter;
        static private ILRuntime.Runtime.Enviorment.CLRFieldSetterDelegate pressedSpriteInfoSetter;
        static private ILRuntime.Runtime.Enviorment.CLRRedirectionDelegate ctorRedirection;

        static private ILRuntime.Runtime.Enviorment.CLRCreateDefaultInstanceDelegate createDefaultInstance;
        static private ILRuntime.Runtime.Enviorment.CLRCreateArrayInstanceDelegate createArrayInstance;

        public UIButton_Binding()
        {
        }

        public static void Register(ILRuntime.Runtime.Enviorment.AppDomain app)
        {
            // These flags include public and non-public, instance and static members, so each
            // lookup below finds its member whatever its access level.
            BindingFlags flag = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;
            System.Reflection.MethodBase method;
            System.Reflection.FieldInfo field;

            System.Type type = typeof(UIButton);

            Type[] param = new Type[1];

            // This one-entry parameter list selects the Copy overload that takes a single
            // UnityEngine.UI.Button and no other signature.
            param[0] = typeof(UnityEngine.UI.Button);
            method = type.GetMethod("Copy", flag, null, param, null);
            app.RegisterCLRMethodRedirection(method, Copy_0);

            // Each field gets both a getter and a setter, so script reads and script writes both
            // go through the handlers below.
            field = type.GetField("disabledSpriteInfo", flag);
            app.RegisterCLRFieldGetter(field, get_disabledSpriteInfo_0);
            app.RegisterCLRFieldSetter(field, set_disabledSpriteInfo_0);
            field = type.GetField("highlightedSpriteInfo", flag);
            app.RegisterCLRFieldGetter(field, get_highlightedSpriteInfo_1);
            app.RegisterCLRFieldSetter(field, set_highlightedSpriteInfo_1);
            field = type.GetField("pressedSpriteInfo", flag);
            app.RegisterCLRFieldGetter(field, get_pressedSpriteInfo_2);
            app.RegisterCLRFieldSetter(field, set_pressedSpriteInfo_2);


            // These factories let the interpreter create a UIButton, or a UIButton array of length
            // s, through a direct call.
            app.RegisterCLRCreateDefaultInstance(typeof(UIButton), () => new UIButton());
            app.RegisterCLRCreateArrayInstance(typeof(UIButton), s => new UIButton[s]);

            // An empty parameter array selects the parameterless constructor, and Ctor_0 then
            // handles its calls.
            param = new Type[0];
            method = type.GetConstructor(flag, null, param, null);
            app.RegisterCLRMethodRedirection(method, Ctor_0);
        }


        /// <summary>
        /// Arguments sit on the stack with the last one on top, so for this instance call esp-1
        /// holds the Button argument and esp-2 holds the UIButton receiver. Both slots are read and
        /// freed before Copy runs. Copy returns nothing, so the pointer handed back is esp-2, which
        /// shrinks the stack by those two slots.
        /// </summary>
        static private unsafe ILRuntime.Runtime.Stack.StackObject* Copy_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* ptr_of_this_method;

            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 1);
            // The stack object is turned into a CLR object and then cast, so a value of another
            // type makes the cast throw.
            UnityEngine.UI.Button @button = (UnityEngine.UI.Button)typeof(UnityEngine.UI.Button).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            ptr_of_this_method = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 2);
            UIButton instance_of_this_method = (UIButton)typeof(UIButton).CheckCLRTypes(ILRuntime.Runtime.Stack.StackObject.ToObject(ptr_of_this_method, __domain, __mStack));
            __intp.Free(ptr_of_this_method);

            instance_of_this_method.Copy(@button);

            return __ret;
        }

        /// <summary>
        /// The owner arrives boxed as object and is cast to UIButton, so an owner of any other type
        /// throws InvalidCastException.
        /// </summary>
        static private object get_disabledSpriteInfo_0(ref object o)
        {
            return ((UIButton)o).disabledSpriteInfo;
        }
        /// <summary>
        /// The value v must be a SpriteButtonInfo, and the cast throws for any other type.
        /// </summary>
        static private void set_disabledSpriteInfo_0(ref object o, object v)
        {
            ((UIButton)o).disabledSpriteInfo = (SpriteButtonInfo)v;
        }
        static private object get_highlightedSpriteInfo_1(ref object o)
        {
            return ((UIButton)o).highlightedSpriteInfo;
        }
        static private void set_highlightedSpriteInfo_1(ref object o, object v)
        {
            ((UIButton)o).highlightedSpriteInfo = (SpriteButtonInfo)v;
        }
        static private object get_pressedSpriteInfo_2(ref object o)
        {
            return ((UIButton)o).pressedSpriteInfo;
        }
        static private void set_pressedSpriteInfo_2(ref object o, object v)
        {
            ((UIButton)o).pressedSpriteInfo = (SpriteButtonInfo)v;
        }

        /// <summary>
        /// The constructor takes no arguments, so the result slot is esp itself (esp minus zero).
        /// PushObject stores the new UIButton there and returns the pointer past it.
        /// </summary>
        static private unsafe ILRuntime.Runtime.Stack.StackObject* Ctor_0(ILRuntime.Runtime.Intepreter.ILIntepreter __intp, ILRuntime.Runtime.Stack.StackObject* __esp, IList<object> __mStack, ILRuntime.CLR.Method.CLRMethod __method, bool isNewObj)
        {
            ILRuntime.Runtime.Enviorment.AppDomain __domain = __intp.AppDomain;
            ILRuntime.Runtime.Stack.StackObject* __ret = ILRuntime.Runtime.Intepreter.ILIntepreter.Minus(__esp, 0);

            var result_of_this_method = new UIButton();

            return ILRuntime.Runtime.Intepreter.ILIntepreter.PushObject(__ret, __mStack, result_of_this_method);
        }



    }
}
