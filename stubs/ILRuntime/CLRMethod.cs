// Stand-in for ILRuntime's CLRMethod (ILRuntime.CLR.Method): the CLR method a redirection stands for.
using System.Reflection;

namespace ILRuntime.CLR.Method
{
    public class CLRMethod
    {
        public CLRMethod(MethodBase method) { MethodInfo = method; }

        public MethodBase MethodInfo { get; }
    }
}
