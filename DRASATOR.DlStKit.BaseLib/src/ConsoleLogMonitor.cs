/*
 * Writes log text straight to standard output, running it through string.Format when arguments are
 * given. The filter and target passed to each call, and the filter, mask and target properties,
 * play no part in what is written. Open, Close and SetLogFilterMask report 0 and do nothing else.
 * LogException and both LogLine overloads all end in AddLogEntry, so each message reaches the
 * console through one Console.Write call.
 */
using System;
using System.Diagnostics;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.Resources.Constants;

namespace DRASATOR.DlStKit.BaseLib
{
    public class ConsoleLogMonitor : ILogMonitor, ILogMonitor2
    {
        /// <summary>
        /// Defaults that the LogLine overloads pass on as filter and target, and that LogException
        /// passes on as target. They stand until a caller sets the matching property.
        /// </summary>
        private LogFilter mCurrentFilter = LogFilter.ILMF_Info;
        private LogFilter mCurrentFilterMask = LogFilter.ILMF_All;
        private LogTarget mCurrentTarget = LogTarget.ILMT_Default;
        
        
        public int AddLogEntry(LogFilter Filter, string Entry, object[] ObjArgs, LogTarget Target)
        {
            string s = Entry;
            // Without arguments the entry is written verbatim, so braces in it need no escaping.
            // With arguments, a malformed format string makes string.Format throw out of this
            // method.
            if (ObjArgs != null)
            {
                s = string.Format(Entry, ObjArgs);
            }
            Console.Write(s);
            return 0;
        }

        public int AddLogEntryLine(LogFilter Filter, string Entry, object[] ObjArgs, LogTarget Target)
        {
            // CRLF is appended to the format before formatting, so it lands after the expanded
            // text; e.g. "x={0}" with {5} writes "x=5\r\n".
            return this.AddLogEntry(Filter, Entry + "\r\n", ObjArgs, Target);
        }

        public int Close(LogTarget Target)
        {
            return 0;
        }

        public int Open(LogTarget Target, ulong FilterMask, string StrParam1)
        {
            return 0;
        }

        public int SetLogFilterMask(LogFilter FilterMask)
        {
            return 0;
        }

        public LogFilter CurrentFilter
        {
            get
            {
                return mCurrentFilter;
            }
            set
            {
                mCurrentFilter = value;
            }
        }

        public LogFilter CurrentFilterMask
        {
            get
            {
                return mCurrentFilterMask;
            }
            set
            {
                mCurrentFilterMask = value;
            }
        }

        public LogTarget CurrentTarget
        {
            get
            {
                return mCurrentTarget;
            }
            set
            {
                mCurrentTarget = value;
            }
        }

        public int LogException(string Description, System.Exception exception)
        {
            // Each exception becomes one entry of four lines: the description followed by a colon,
            // then the message, the source and the stack trace.
            int iRet = this.AddLogEntryLine(LogFilter.ILMF_Error, "{0}:\r\n{1}\r\n{2}\r\n{3}",
                new object[] 
                {
                    Description, 
                    exception.Message, 
                    exception.Source, 
                    exception.StackTrace 
                },
                mCurrentTarget
                );
            // Recursion walks the InnerException chain and logs each level under the description
            // "InnerException". The value returned comes from the innermost call.
            if (exception.InnerException != null)
            {
                return LogException("InnerException", exception.InnerException);
            }
            return iRet;
        }

        public int LogLine(string Entry)
        {
            int iRet=CommonErrorCodes.E_Common;
            // Any exception from formatting or writing is swallowed, leaving E_Common as the
            // result instead of AddLogEntry's 0.
            try
            {
                // The entry is passed as an argument to "{0}\r\n" rather than used as the format,
                // so braces in it are written literally.
                iRet = AddLogEntry(mCurrentFilter, "{0}\r\n", new object[] { Entry }, mCurrentTarget);
            }
            catch
            {
            }
            return iRet;
        }

        public int LogLine(string Entry, object[] ObjArgs)
        {
            int iRet = CommonErrorCodes.E_Common;
            try
            {
                // Here Entry itself is the format string, so ObjArgs are expanded into it. With
                // null ObjArgs it is written as is.
                iRet = AddLogEntry(mCurrentFilter, Entry + "\r\n", ObjArgs, mCurrentTarget);
            }
            catch
            {
            }
            return iRet;
        }
    }
}
