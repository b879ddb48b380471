/*
 * PostSharp aspect that logs the boundaries of the methods it is applied to, naming each by
 * declaring type and method. Entry, exit and success messages are written only while the static
 * IsDetailedLog flag is true, and exceptions are always logged with the exception object. A
 * separate path collects "Type.Method" names into the static ListMethods, then writes them to a
 * method log and empties the list. All static state is shared by every woven method.
 */
namespace ALSARA.Aspects
{
    using ALSARA.Data.Helpers;
    using ALSARA.ORM;
    using Helpers;
    using PostSharp.Aspects;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// PostSharp serializes aspect instances when it builds the program, so the aspect must be
    /// serializable.
    /// </summary>
    [Serializable]
    public class LoggingAspect : OnMethodBoundaryAspect
    {
        /// <summary>
        /// Static, so one switch governs every woven method; it is false by default, which leaves
        /// only exceptions logged.
        /// </summary>
        public static bool IsDetailedLog = false;
        public static List<string> ListMethods = null; 
        private const bool IsWriteMethodsOut = false;

        public override void OnEntry(MethodExecutionArgs args)
        {
            // Methods without a declaring type are skipped, because the message reads its Name.
            if (args.Method.DeclaringType == null)
                return;

            // A null context is passed, cast so the call resolves to the ALSARAContext overload.
            var logger = new Logger((ALSARAContext)null);
            var writeline = String.Format("Entering {0}.{1}.", args.Method.DeclaringType.Name, args.Method.Name);
            if (IsDetailedLog) logger.WriteToLog(writeline);
        }

        private static bool AddToList(MethodExecutionArgs args)
        {
            if (args.Method.DeclaringType == null)
                return false;

            var writeline = String.Format(args.Method.DeclaringType.Name + "." + args.Method.Name, new object[0]);
            if (ListMethods == null)
                ListMethods = new List<string>();
            ListMethods.Add(writeline);
            return true;
        }

        private static void WriteOutMethodList(Logger logger)
        {
            // A newline follows each name: for example, A.B and C.D become "A.B", newline, "C.D",
            // newline; an empty list gives an empty string.
            var writeline = ListMethods.Aggregate("", (current, item) => current + item + Environment.NewLine);
            ListMethods = new List<string>();
            logger.WriteToMethodLog(writeline);
        }

        public override void OnExit(MethodExecutionArgs args)
        {
            if (args.Method.DeclaringType == null)
                return;

            // A null return value, as from a void method, is printed as "Nothing".
            var writeline = String.Format("Leaving  {0}.{1}. Return value: {2}", args.Method.DeclaringType.Name, args.Method.Name,
                args.ReturnValue == null ? "Nothing" : args.ReturnValue.ToString());
            var logger = new LogsHelpers();
            if (IsDetailedLog) logger.WriteToLog(writeline);
        }



        public override void OnSuccess(MethodExecutionArgs args)
        {
            if (args.Method.DeclaringType == null)
                return;

            var writeline = String.Format("Successfully Completed  {0}.{1}. Return value: {2}", args.Method.DeclaringType.Name, args.Method.Name,
                args.ReturnValue == null ? "Nothing" : args.ReturnValue.ToString());
            var logger = new LogsHelpers();
            if(IsDetailedLog) logger.WriteToLog(writeline);
        }

        public override void OnException(MethodExecutionArgs args)
        {
            if (args.Method.DeclaringType == null)
                return;

            var writeline = String.Format("Exception {0}.{1}.", args.Method.DeclaringType.Name, args.Method.Name);
            var logger = new LogsHelpers();
            // Unlike the other hooks, this write does not check IsDetailedLog.
            logger.WriteToLog(writeline, args.Exception);
        }
    }
}
