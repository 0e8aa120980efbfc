/*
 * Writes info-level log entries about parameter-changed events through one shared logger. Each
 * entry names the handling method and three calling methods taken from the stack, the parameter
 * id, slot, new value and changed element, and object identity hashes, and can also list the
 * delegates that will receive the event. The logger field is static and is set by the constructor,
 * so the last instance built decides where entries go, and nothing is logged before one exists.
 */
using System;
using System.Diagnostics;
using System.Text;
using Ixmetia.DTMKit.DeviceDescription;

namespace Ixmetia.DTMKit.Trace
{
    public class ParameterChangedEventLogger
    {
        private static KitLogger mParameterChangedLogger;
        /// <summary>
        /// StackTrace is taken inside CreateLogMessage, so frame 0 is CreateLogMessage, frame 1 is
        /// BeforeParameterChangedEvent, and frame 2 is the method that called it.
        /// </summary>
        private const int CALLER_METHOD_INDEX_BASE = 2;

        public ParameterChangedEventLogger(KitLogger parameterChangedLogger)
        {
            mParameterChangedLogger = parameterChangedLogger;
        }

        public static void BeforeParameterChangedEvent(string uuid, ParameterValue parameterValue, ParameterChangedEventArgs e, int callerMethodIndexOffset, Delegate[] invocationList)
        {
            // The stack walk and the formatting run only when info logging is enabled.
            if (mParameterChangedLogger != null && mParameterChangedLogger.IsInfoEnabled)
            {
                string logMessage = CreateLogMessage(true, uuid, parameterValue, e, callerMethodIndexOffset);

                if (invocationList != null && invocationList.Length > 0)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append("TargetMethods=");
                    foreach (Delegate deleg in invocationList)
                    {
                        // Adds one Type.Method pair per handler, e.g. two handlers give
                        // TargetMethods=View.OnChanged; Model.Update; .
                        stringBuilder.Append(string.Format("{0}.{1}; ", new object[] { deleg.Method.DeclaringType.Name, deleg.Method.Name }));
                    }
                    logMessage = logMessage + " " + stringBuilder.ToString();
                }

                mParameterChangedLogger.Info(logMessage);
            }
        }

        public static void AfterParameterChangedEvent(string uuid, ParameterValue parameterValue, ParameterChangedEventArgs e, int callerMethodIndexOffset)
        {}

        public static void EventHandlerStart(string uuid, ParameterValue parameterValue, ParameterChangedEventArgs e)
        {
            // Offset 1 adds this wrapper's frame, so the entry names the event handler that called
            // EventHandlerStart rather than this method.
            BeforeParameterChangedEvent(uuid, parameterValue, e, 1, null);
        }

        public static void EventHandlerEnd(string uuid, ParameterValue parameterValue, ParameterChangedEventArgs e)
        {
            AfterParameterChangedEvent(uuid, parameterValue, e, 1);
        }

        private static string CreateLogMessage(bool isMethodBeginLogEntry, string uuid, ParameterValue parameterValue, ParameterChangedEventArgs e, int callerMethodIndexOffset)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                StackTrace stackTrace = new StackTrace(false);

                string currentMethodName;
                string currentMethodClassName;
                // With offset 0 this is frame 2, the caller of BeforeParameterChangedEvent; the
                // next three frames further up become CallStack.
                GetClassAndMethodName(stackTrace, CALLER_METHOD_INDEX_BASE + callerMethodIndexOffset, out currentMethodName, out currentMethodClassName);

                string logEntryType = isMethodBeginLogEntry ? "BEGIN" : "END";

                sb.Append(string.Format("{0}({1})", logEntryType, uuid));
                sb.Append(string.Format(" {0}.{1}", currentMethodClassName, currentMethodName));
                if (parameterValue != null)
                {
                    // Hash codes in hex serve as object identities, so entries for the same
                    // objects can be matched.
                    sb.Append(string.Format(" ParamValueObjectId={0}", parameterValue.GetHashCode().ToString("x")));
                }
                // The slot address uses the x format, so an integer slot address of 255 is written
                // as ff.
                sb.Append(string.Format(" ParamId={0}({1:x})", e.Parameter.ID, e.Parameter.SlotAddress));
                sb.Append(string.Format(" NewValue={0}", e.NewValue));
                sb.Append(string.Format(" ChangedElement={0}", e.ChangedElement));
                sb.Append(string.Format(" ParamObjId={0}", e.Parameter.GetHashCode().ToString("x")));
                if (parameterValue != null)
                {
                    sb.Append(string.Format(" DataSetId={0}", parameterValue.DataSetRef.UniqueId));
                }

                string callerMethodName;
                string callerMethodClassName;
                GetClassAndMethodName(stackTrace, CALLER_METHOD_INDEX_BASE + callerMethodIndexOffset + 1, out callerMethodName, out callerMethodClassName);
                string calleeMethodName;
                string calleeMethodClassName;
                GetClassAndMethodName(stackTrace, CALLER_METHOD_INDEX_BASE + callerMethodIndexOffset + 2, out calleeMethodName, out calleeMethodClassName);
                string calleeOfCalleeMethodName;
                string calleeOfCalleeMethodClassName;
                GetClassAndMethodName(stackTrace, CALLER_METHOD_INDEX_BASE + callerMethodIndexOffset + 3, out calleeOfCalleeMethodName, out calleeOfCalleeMethodClassName);
                sb.Append(string.Format(" CallStack={0}.{1}; {2}.{3}; {4}.{5}", callerMethodClassName, callerMethodName, calleeMethodClassName, calleeMethodName, calleeOfCalleeMethodClassName, calleeOfCalleeMethodName));

                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure while building, such as a null event argument or parameter, is
                // logged to the error logger, and this fixed text is returned so the caller still
                // writes an entry.
                string errorString = "Error on creating log message in parameter changed event logger.";
                KitLogger.GetErrorLogger().Error(errorString, ex);
                return errorString;
            }
        }

        /// <summary>
        /// Returns N/A for both names when the stack has no frame at methodIndex, e.g. index 5 on a
        /// stack of 5 frames.
        /// </summary>
        private static void GetClassAndMethodName(StackTrace stackTrace, int methodIndex, out string executingMethodName, out string executingMethodClassName)
        {
            executingMethodName = "N/A";
            executingMethodClassName = "N/A";
            if (stackTrace.FrameCount > methodIndex)
            {
                var executingMethodBase = stackTrace.GetFrame(methodIndex).GetMethod();
                executingMethodName = executingMethodBase.Name;
                executingMethodClassName = executingMethodBase.DeclaringType.Name;
            }
        }
    }
}
