/*
 * Sends each message at five severity levels to a named log4net logger. When an IDTMTrace with a
 * TraceEvent handler is attached, it also raises that event with the same level. The log4net text
 * is prefixed with the trace's SysTag by BuildMessage, while the event receives the raw message
 * inside TraceEventArgs built by BuildArgs. GetErrorLogger hands out one shared instance bound to
 * Kernel.ErrorLoggerName, created on the first call.
 */
using System;
using log4net;

using Ixmetia.DTMKit.Engine;


namespace Ixmetia.DTMKit.Trace
{
	/// <summary>
	/// Summary description for KitLogger.
	/// </summary>
	public class KitLogger
	{
		public static string DtmName = "KitDTM";

		/// <summary>
		/// Optional trace sink; when it is null, messages go only to log4net.
		/// </summary>
		private Ixmetia.IDTMKit.Tracing.IDTMTrace mIDTMT;
		private ILog mLogger;
		private string mLoggerName;

		/// <summary>
		/// Shared error logger, created lazily by GetErrorLogger and then reused by every later
		/// caller.
		/// </summary>
		private static KitLogger mErrorLogger = null;

		public ILog Log4NetLogger
		{
			get
			{
				return mLogger;
			}
		}

		public KitLogger(string loggerName)
		{
			Init(loggerName);
		}
		/// <summary>
		/// Any exception from storing the trace or from Init is swallowed, so construction never
		/// fails, but mLogger can then stay unset.
		/// </summary>
		public KitLogger(Ixmetia.IDTMKit.Tracing.IDTMTrace idtmt, string loggerName)
		{
			try
			{
				this.mIDTMT = idtmt;
				Init(loggerName);
			}
			catch(Exception)
			{}
		}

		public bool IsInfoEnabled
		{
			get
			{
				// Returns false instead of throwing when Init could not obtain a logger.
				return (this.mLogger != null ? this.mLogger.IsInfoEnabled : false);
			}
		}

		private void Init(string loggerName)
		{
			try
			{
				mLoggerName = loggerName;
				mLogger = LogManager.GetLogger(mLoggerName);
			}
			catch(Exception)
			{
				// Do Nothing
			}
		}

		/// <summary>
		/// Not synchronized; the first call creates the instance and each later call returns that
		/// same one.
		/// </summary>
		public static KitLogger GetErrorLogger()
		{
			if (mErrorLogger == null)
			{
				mErrorLogger = new KitLogger(Kernel.ErrorLoggerName);
			}

			return mErrorLogger;
		}

		public void Debug(string message)
		{
			this.Debug(message, null);
		}
		/// <summary>
		/// The log4net write and the trace event are independent of each other: the event fires
		/// even when log4net has Debug disabled.
		/// </summary>
		public void Debug(string message, Exception ex)
		{
			if(this.mLogger.IsDebugEnabled)
				this.mLogger.Debug(BuildMessage(message), ex);

			if(this.mIDTMT != null && this.mIDTMT.TraceEvent != null)
				this.mIDTMT.TraceEvent(BuildArgs(Ixmetia.IDTMKit.Tracing.TRACELEVEL_ENUM.DEBUG, message, ex));
            
		}
		public void Info(string message)
		{
			this.Info(message, null);
		}
		public void Info(string message, Exception ex)
		{
			if(this.mLogger.IsInfoEnabled)
			{
				this.mLogger.Info(BuildMessage(message), ex);
			}

			if(this.mIDTMT != null && this.mIDTMT.TraceEvent != null)
			{
				this.mIDTMT.TraceEvent(BuildArgs(Ixmetia.IDTMKit.Tracing.TRACELEVEL_ENUM.INFO, message, ex));
			}
		}
		public void Error(string message)
		{
			this.Error(message, null);
		}
		public void Error(string message, Exception ex)
		{
			if(this.mLogger.IsErrorEnabled)
			{
				this.mLogger.Error(BuildMessage(message), ex);
			}
			if(this.mIDTMT != null && this.mIDTMT.TraceEvent != null)
			{
				this.mIDTMT.TraceEvent(BuildArgs(Ixmetia.IDTMKit.Tracing.TRACELEVEL_ENUM.ERROR, message, ex));
			}
		}
		public void Warn(string message)
		{
			this.Warn(message, null);
		}
		public void Warn(string message, Exception ex)
		{
			if(this.mLogger.IsWarnEnabled)
			{
				this.mLogger.Warn(BuildMessage(message), ex);
			}

			if(this.mIDTMT != null && this.mIDTMT.TraceEvent != null)
			{
				this.mIDTMT.TraceEvent(BuildArgs(Ixmetia.IDTMKit.Tracing.TRACELEVEL_ENUM.WARN, message, ex));
			}
		}
		public void Fatal(string message)
		{
			this.Fatal(message, null);
		}
		public void Fatal(string message, Exception ex)
		{
			if(this.mLogger.IsFatalEnabled)
			{
				this.mLogger.Fatal(BuildMessage(message), ex);
			}
			if(this.mIDTMT != null && this.mIDTMT.TraceEvent != null)
			{
				this.mIDTMT.TraceEvent(BuildArgs(Ixmetia.IDTMKit.Tracing.TRACELEVEL_ENUM.FATAL, message, ex));
			}
		}

		/// <summary>
		/// For SysTag "T1" and message "x" this yields "SystemTag: T1, Message: x"; with no trace
		/// attached the tag reads "Not available".
		/// </summary>
		private string BuildMessage(string message)
		{
			string idtmt = "Not available";

			if(this.mIDTMT != null)
			{
				idtmt = this.mIDTMT.SysTag;
			}

			return string.Format("SystemTag: {0}, Message: {1}",
				idtmt,
				message);
		}

		/// <summary>
		/// Dereferences mIDTMT, so it is only called after the null check in each level method; the
		/// timestamp is local time from DateTime.Now.
		/// </summary>
		private TraceEventArgs BuildArgs(Ixmetia.IDTMKit.Tracing.TRACELEVEL_ENUM level, string message, Exception ex)
		{
			return new TraceEventArgs(level,
                                message,
                                DateTime.Now,
                                mIDTMT.SysTag,
                                mIDTMT.DeviceName,
                                mLoggerName,
                                mIDTMT.Address,
                                ex);
		}
	}
}
