/*
 * Defines the error codes, the error record and the error registry. An IErrorHandler creates
 * IError records for a client id, stores them with addError, and returns or clears them by that
 * same id. Each IError carries the time, the client, process and thread ids, a module and line, an
 * ErrorCode, a separate integer UserError, a description and a critical flag.
 */
using System;

namespace DRASATOR.DlStKit.IBaseLib
{
    /// <summary>
    /// The values are explicit integers, so codes stored or passed as int keep their meaning. The
    /// entries from Unknown on continue the numbering after UserError.
    /// </summary>
    public enum ErrorCode
    {
        OK = 0,
        Warning = 1,
        Error = 2,
        SeriousError = 3,
        InvalidArgument = 4,
        InvalidOperation = 5,
        NotFound = 6,
        NotConnected = 7,
        TransmissionError = 8,
        CompatibilityError = 9,
        InitializationError = 10,
        IterationEnd = 11,
        InformationMissing = 12,
        FormatError = 13,
        Unequal = 14,
        CharacteristicLineError = 15,
        LimitsError = 16,
        DownloadError = 17,
        FWDownloadError = 18,
        BINDownloadError = 19,
        PWConnectionFailed = 20,
        Other = 21,
        UserError = 22,
        //old errors:
        Unknown = 23,
        Idle = 24,
        Running = 25,
        Paused = 26,
        Cancelled = 27,
        Skipped = 28,
        Stopped = 29
    }

    /// <summary>
    /// Summary for IErrorHandler.
    /// </summary>
    public interface IErrorHandler
    {
        IError createError(int clientId);
        int addError(IError iError);
        IError[] getErrorsByClientId(int clientId);
        int clearErrorsByClientId(int clientId);
    }

    public interface IError
    {
        DateTime dateTime { get; set; }
        int clientID { get; set; }
        int processID { get; set; }
        int threadID { get; set; }
        string modul { get; set; }
        int line { get; set; }
        ErrorCode errorCode { get; set; }
		int UserError { get; set; }
        string description { get; set; }
        bool critical { get; set; }
    }
}
