/*
 * Redirects text written through a TextWriter into an ILogMonitor's window, labelling each message
 * as info, exception or error by the markers it contains. The monitor is looked up when
 * setIObjectFactory is called, and until then written text is discarded. The overrides do not call
 * the base StringWriter, so nothing is buffered in it.
 */
using System;
using System.Linq;
using System.IO;

using DRASATOR.DlStKit.IBaseLib;
using DRASATOR.DlStKit.IBaseLib.Logging;


namespace DRASATOR.DlStKit.BaseLib
{
    public class LogMonitorWriter : StringWriter, IObjectFactoryUser
    {
        private IObjectFactory iObjFactory = null;
        private ILogMonitor iLogMonitor = null;

        #region IObjectFactoryUser Members

        public void setIObjectFactory(IObjectFactory iObjFactory)
        {
            this.iObjFactory = iObjFactory;
            // The cast throws if the factory returns an object that is not an ILogMonitor. If the
            // factory returns null, the writer stays inert.
            iLogMonitor = (ILogMonitor)iObjFactory.getObject("ILogMonitor");
        }

        #endregion

        /// <summary>
        /// No newline is appended, so WriteLine and Write produce the same log entry.
        /// </summary>
        public override void WriteLine(string value)
        {
            if (iLogMonitor != null)
            {
                DumpMessage(value);
            }
        }

        public override void Write(string value)
        {
            DumpMessage(value);
        }

        private void DumpMessage(string Message)
        {
            LogFilter filter = GetLogFilterFromMessage(Message);
            if (iLogMonitor != null)
            {
                iLogMonitor.AddLogEntryLine(filter, Message, null, LogTarget.ILMT_Window);
            }
        }

        private LogFilter GetLogFilterFromMessage(string Message)
        {
            LogFilter LRetVal = LogFilter.ILMF_Info;
            
            // The match ignores case because both the message and the marker are upper case.
            if (Message.ToUpper().Contains("EXCEPTION:") == true)
            {
                LRetVal = LogFilter.ILMF_Exception;
            }
            // This check runs after the exception check, so a message containing both markers is
            // filed as an error. For example, "Error: Exception: x" becomes ILMF_Error.
            if (Message.ToUpper().Contains("ERROR:") == true)
            {
                LRetVal = LogFilter.ILMF_Error;
            }

            return LRetVal;
        }
    }
}
