using System;

namespace DRASATOR.DlStKit.IBaseLib.Logging
{
    /// <summary>
    /// This enum defines different targets, which can
	/// be used to display messages by a log handler.
    /// </summary>
    [Flags]
    public enum LogTarget
    {
        /// <summary>
        /// Bits can be combined; ILMT_All is its own bit, not the OR of the others.
        /// </summary>
        ILMT_None = 0x00,
        ILMT_Default = 0x01,
        ILMT_File = 0x02,
        ILMT_Window = 0x04,
        ILMT_All = 0x08,
        ILMT_Report = 0x10
    }

    /// <summary>
    /// The enum LogFilter specifies filters, which are available to
    /// decide if a message can be displayed, written to log file or
    /// ignored by a clsLogHandler.
    /// Remarks: It can be extended correspondend to project needs.
    /// </summary>
    [Flags]
    public enum LogFilter
    {
        //LogFilter Mask
        ILMF_FlagFilter = 0x00FFFFFF,           //normal flags
        /// <summary>
        /// Top byte below the sign bit holds a component number, 0x01 to 0x7F, not a flag set.
        /// </summary>
        ILMF_ComponentFilter = 0x7f000000,      //offset for componets 128 components possible

        //LogFilter Flags
        //filter for messages
        ILMF_All = 0x00FFFFFF,
        /// <summary>
        /// Zero masks out every message.
        /// </summary>
        ILMF_Nothing = 0x00000000,
        /// <summary>
        /// Low bits are flags; several can be set in one filter.
        /// </summary>
        ILMF_Info = 0x01,
        ILMF_Warning = 0x02,
        ILMF_Error = 0x04,
        //filter for result messages
        ILMF_Result = 0x08,
        ILMF_ResultOK = 0x10,
        ILMF_ResultError = 0x20,
        //filter for error_level
        ILMF_Critical = 0x0100,
        ILMF_Minor = 0x0200,
        //filter for exceptions
        ILMF_Exception = 0x0400,
        //more filter:
        ILMF_Enter = 0x00010000,
        ILMF_Exit = 0x00020000,
        ILMF_Running = 0x00040000,
        ILMF_MustLog = 0x00100000,
        ILMF_MustUserDisplay = 0x00200000,
        ILMF_Status = 0x00400000,
        //more filter:
        ILMF_FrameWork = 0x01000000,        //reserved for frame work logging MUST NOT BE CHANGED!
        ILMF_Application = 0x02000000,      //reserved for application to application logging
        //LogFile Categories
        ILMF_Testing = 0x03000000,          //reserved for testing - logging only. The value also represents the report header type. MUST NOT BE CHANGED!
        ILMF_Parameterisation = 0x04000000, //reserved for particular project parameterisation - logging only. The value also represents the report header type. MUST NOT BE CHANGED!
        ILMF_Database = 0x05000000,         //reserved for database handling - logging only. The value also represents the report header type. MUST NOT BE CHANGED!
        ILMF_ParameterHandler = 0x06000000, //reserved for parameter handling - logging only. MUST NOT BE CHANGED!
        ILMF_Remote = 0x07000000,           //reserved for remote questions - logging only. MUST NOT BE CHANGED!
        ILMF_StepInfo = 0x08000000,           //reserved for showing step texts - logging only. MUST NOT BE CHANGED!
        /// <summary>
        /// A flag bit outside the component byte, so it can be combined with a component.
        /// </summary>
        ILMF_Report = 0x00800000,          //reserved for report log handler. The flag is added to the flags above to indicate that message can also go there

        /// <summary>
        /// UserSpecific values take the high nibble, so they overlap the component numbers 0x10 to
        /// 0x70.
        /// </summary>
        ILMF_UserSpecific_1 = 0x10000000,
        ILMF_UserSpecific_2 = 0x20000000,
        ILMF_UserSpecific_3 = 0x30000000,
        ILMF_UserSpecific_4 = 0x40000000,
        ILMF_UserSpecific_5 = 0x50000000,
        ILMF_UserSpecific_6 = 0x60000000,
        ILMF_UserSpecific_7 = 0x70000000,

        /// <summary>
        /// Component 7, the same as ILMF_Remote, plus a low flag bit.
        /// </summary>
        ConsoleLog = 0x07000001,
        TraceLog = 0x07000002
    }



    /// <summary>
    /// Summary of ILogMonitor.
    /// </summary>
    public interface ILogMonitor
    {
        /// <summary>
        /// FilterMask is UInt64, but LogFilter is an int enum.
        /// </summary>
        int Open(LogTarget Target, UInt64 FilterMask, string StrParam1);
        int Close(LogTarget Target);
        int SetLogFilterMask(LogFilter FilterMask);
        /// <summary>
        /// ObjArgs go into Entry as format arguments; AddLogEntryLine does the same and ends the
        /// line, and may be called without arguments or target (the default target).
        /// </summary>
        int AddLogEntry(LogFilter Filter, string Entry, object[] ObjArgs, LogTarget Target);
        int AddLogEntryLine(LogFilter Filter, string Entry, object[] ObjArgs = null, LogTarget Target = LogTarget.ILMT_Default);
    }

    public interface ILogMonitor2
    {
        LogTarget CurrentTarget { get; set; }
        LogFilter CurrentFilter { get; set; }
        LogFilter CurrentFilterMask { get; set; }        
        /// <summary>
        /// Logs a description together with the exception.
        /// </summary>
        int LogException(string Description, Exception exception);
        int LogLine(string Entry, object[] ObjArgs);
        int LogLine(string Entry);
    }
}
