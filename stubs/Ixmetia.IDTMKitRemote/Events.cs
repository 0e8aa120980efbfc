// Stand-in for the toolkit's remote contract assembly (Ixmetia.IDTMKitRemote): the events a
// business object raises to remote clients (progress, errors, device transfers, resets).
using System;

namespace Ixmetia.IDTMKitRemote.Events
{
    [Serializable]
    public class ProgressChangedEventArgs : EventArgs
    {
        public ProgressChangedEventArgs(int progressPercent, string progressText, bool progressOn)
        {
            ProgressPercent = progressPercent;
            ProgressText = progressText;
            ProgressOn = progressOn;
        }

        public int ProgressPercent { get; private set; }
        public string ProgressText { get; private set; }
        /// <summary>False once the progress display is to be closed.</summary>
        public bool ProgressOn { get; private set; }
    }

    [Serializable]
    public class ErrorOccurredEventArgs : EventArgs
    {
        public ErrorOccurredEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }
    }

    [Serializable]
    public class DeviceTransferStartedEventArgs : EventArgs
    {
        public DeviceTransferStartedEventArgs(string requestUuid, string ioCommand)
        {
            RequestUuid = requestUuid;
            IoCommand = ioCommand;
        }

        /// <summary>Identifies the transfer; the finished event carries the same value.</summary>
        public string RequestUuid { get; private set; }
        /// <summary>The kind of transfer, e.g. "Upload" or "Download".</summary>
        public string IoCommand { get; private set; }
    }

    [Serializable]
    public class DeviceTransferFinishedEventArgs : EventArgs
    {
        public DeviceTransferFinishedEventArgs(string requestUuid)
        {
            RequestUuid = requestUuid;
        }

        public string RequestUuid { get; private set; }
    }

    public delegate void ProgressChangedEventHandler(ProgressChangedEventArgs e);
    public delegate void ErrorOccurredEventHandler(ErrorOccurredEventArgs e);
    public delegate void DeviceTransferStartedEventHandler(DeviceTransferStartedEventArgs e);
    public delegate void DeviceTransferFinishedEventHandler(DeviceTransferFinishedEventArgs e);
    public delegate void ResetExecutedEventHandler();
    public delegate void ResetFinishedEventHandler();
}
