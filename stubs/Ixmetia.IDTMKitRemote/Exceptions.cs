// Stand-in for the toolkit's remote contract assembly (Ixmetia.IDTMKitRemote): the exceptions the
// project throws to remote callers and catches. Serializable so they cross a remoting boundary.
using System;
using System.Runtime.Serialization;

namespace Ixmetia.IDTMKitRemote
{
    /// <summary>A download to the device could not be started or was refused.</summary>
    [Serializable]
    public class DownloadFailedException : Exception
    {
        public DownloadFailedException(string message) : base(message) { }
        protected DownloadFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>The DTM is not online, so the device cannot be reached.</summary>
    [Serializable]
    public class NoConnectToDeviceException : Exception
    {
        public NoConnectToDeviceException(string message) : base(message) { }
        protected NoConnectToDeviceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}

namespace Ixmetia.IDTMKitRemote.Exceptions
{
    /// <summary>An upload from the device could not be started.</summary>
    [Serializable]
    public class UploadFailedException : Exception
    {
        public UploadFailedException(string message) : base(message) { }
        protected UploadFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>An ordinal was set on a parameter that is no selection parameter.</summary>
    [Serializable]
    public class SelectionParameterNotFoundException : Exception
    {
        public SelectionParameterNotFoundException(string message) : base(message) { }
        protected SelectionParameterNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>A selection parameter has no item with the given ordinal.</summary>
    [Serializable]
    public class ParameterOrdinalNotFoundException : Exception
    {
        public ParameterOrdinalNotFoundException(string message) : base(message) { }
        protected ParameterOrdinalNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>No sub device has the given device index or bus id.</summary>
    [Serializable]
    public class SubdeviceNotFoundException : Exception
    {
        public SubdeviceNotFoundException(string message) : base(message) { }
        protected SubdeviceNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}

namespace Ixmetia.IDTMKitRemote.Exceptions.FirmwareUpdate
{
    /// <summary>
    /// Base of the firmware update failures: a caller that catches this one lets every more
    /// specific failure below pass unchanged.
    /// </summary>
    [Serializable]
    public class GeneralFirmwareUpdateException : Exception
    {
        public GeneralFirmwareUpdateException(string message) : base(message) { }
        protected GeneralFirmwareUpdateException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FirmwareFileNotFoundException : GeneralFirmwareUpdateException
    {
        public FirmwareFileNotFoundException(string message) : base(message) { }
        protected FirmwareFileNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FirmwareFileNotDefinedException : GeneralFirmwareUpdateException
    {
        public FirmwareFileNotDefinedException(string message) : base(message) { }
        protected FirmwareFileNotDefinedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class FirmwareVersionNotAvailableException : GeneralFirmwareUpdateException
    {
        public FirmwareVersionNotAvailableException(string message) : base(message) { }
        protected FirmwareVersionNotAvailableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class BinaryTypeNotPossibleException : GeneralFirmwareUpdateException
    {
        public BinaryTypeNotPossibleException(string message) : base(message) { }
        protected BinaryTypeNotPossibleException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class DtmSettingsNotAvailableException : GeneralFirmwareUpdateException
    {
        public DtmSettingsNotAvailableException(string message) : base(message) { }
        protected DtmSettingsNotAvailableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class DtmNotInstalledException : GeneralFirmwareUpdateException
    {
        public DtmNotInstalledException(string message) : base(message) { }
        protected DtmNotInstalledException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class SetReelDeviceToBootModeException : GeneralFirmwareUpdateException
    {
        public SetReelDeviceToBootModeException(string message) : base(message) { }
        protected SetReelDeviceToBootModeException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
