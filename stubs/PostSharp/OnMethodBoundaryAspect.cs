// Stand-in for PostSharp (not served here): only the aspect base and its arguments, so the
// project's aspects compile and can be called directly. Nothing is woven into other methods.
using System;
using System.Reflection;

namespace PostSharp.Aspects
{
    [Serializable]
    public abstract class OnMethodBoundaryAspect : Attribute
    {
        public virtual void OnEntry(MethodExecutionArgs args)
        {
        }

        public virtual void OnExit(MethodExecutionArgs args)
        {
        }

        public virtual void OnSuccess(MethodExecutionArgs args)
        {
        }

        public virtual void OnException(MethodExecutionArgs args)
        {
        }
    }

    public class MethodExecutionArgs
    {
        public MethodBase Method { get; set; }
        public object ReturnValue { get; set; }
        public Exception Exception { get; set; }
    }
}
