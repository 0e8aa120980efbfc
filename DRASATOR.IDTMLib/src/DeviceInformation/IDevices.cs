using System;
using System.Collections.Generic;

using DRASATOR.IDTMLib.BinaryLoading;

namespace DRASATOR.IDTMLib.DeviceInformation
{
    /// <summary>
    /// Protocol type. Identifies wether this device is using the DRASATOR or the ReelL protocol.
    /// </summary>
    public enum DeviceProtocolType
    {
        /// <summary>
        /// Explicit values, since the numbers may be stored or exchanged; Unknown is 5 and is the
        /// PingInformation default.
        /// </summary>
        ReelModbus      = 0,
        DrasatorModbus       = 1,
        DrasatorService      = 2,
        EasyKit         = 3,
        Opc             = 4,
        Unknown         = 5,
        DrasatorModbusNew    = 6,
        CalioModbus     = 7,
        /// <summary>A device entered by hand, not read from a bus: no device description is loaded for it.</summary>
        LocalEntryDevice = 8,
        ServiceM = 9,
        /// <summary>FDT 1.0 devices: parameters read and written by slot read, functions executed.</summary>
        FDT_1_0_MFI_xx = 10,
        FDT_1_0_Ixmetia_RS485 = 11,
        FDT_1_0_Ixmetia_Ethernet = 12,
    }
    /// <summary>
    /// Interface representing result of automatic scan on device bus.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IDevices
    {
        /// <summary>
        /// The whole scan result; GetDevices filters it by device type.
        /// </summary>
        IDevice[] Devices { get; }
        /// <summary>
        /// Returns an array containing all devices of a specific device type.
        /// </summary>
        /// <param name="deviceType">The type of device to be returned.</param>
        /// <returns>An array of IDevices.</returns>
        IDevice[] GetDevices(int deviceType);

        /// <summary>
        /// Return device of specific bus id.
        /// </summary>
        /// <param name="busId">The bus id of the searched device</param>
        /// <returns>IDevice object for device with specific bus id. Returns NULL if no such device exists.</returns>
        IDevice GetDevice(int busId);

        /// <summary>
        /// Reports whether the scanned devices have no duplicate user ids.
        /// </summary>
        bool CheckUserIdsUnique();

        /// <summary>
        /// Matches a connected device by type, product id and bus id.
        /// </summary>
        bool CheckIsDeviceConnected(int deviceType, string productId, int busId);

        bool IsDeviceConnected { get; }

        bool CheckDeviceInBootmode();

        bool InformationCompleted { get; }

        bool HmiExists { get; }

        bool IsAvailable { get; }
    }

    /// <summary>
    /// Interface representing result of automatic scan on device bus.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IDevices2 : IDevices
    {
        DeviceProtocolType DeviceProtocolType { get; }
    }

    /// <summary>
    /// Interface representing result of automatic scan on device bus.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IDevices3 : IDevices2
    {
        /// <summary>
        /// Adds module, HMI and fieldbus types to the match, beyond the older overload.
        /// </summary>
        bool CheckIsDeviceConnected(ModuleType moduleType, HMIType hmiType, FieldbusModuleType fieldbusModuleType,
            int deviceId, string productId, int busId);
    }

    /// <summary>
    /// Interface representing result of automatic scan on device bus.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IDevices4 : IDevices3
    {
        IMotorParameters MotorParameters { get; }
    }

    /// <summary>
    /// Interface representing result of automatic scan on device bus.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IDevices5 : IDevices4
    {
        /// <summary>
        /// Each version adds members through inheritance so implementers of older versions keep
        /// working.
        /// </summary>
        int DeviceId { get; }
    }

    /// <summary>
    /// Provides the specified device base properties.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// User id of the device.
        /// </summary>
        int BusId { get; }

        /// <summary>
        /// Device type.
        /// </summary>
        int DeviceType { get; }

        /// <summary>
        /// Is the device HMI?
        /// </summary>
        bool IsHmi { get; }
    }

    /// <summary>
    /// Provides the specified device properties for 2 devices (no fieldbus).
    /// </summary>
    public interface IDevice2 : IDevice
    {
        /// <summary>
        /// .. serial number of the device
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// .. seleceted software version
        /// </summary>
        string SoftwareVersion { get; }

        /// <summary>
        /// .. selected binary file version
        /// </summary>
        long BinfileVersion { get; }
    }

    /// <summary>
    /// Provides the specified device properties of a IDeviceHmi, e.g. Parametersetno
    /// ProductId, etc..
    /// </summary>
    public interface IDeviceHmi : IDevice, IDevice2
    {
        /// <summary>
        /// .. parameterset number of device.
        /// </summary>
        string ParameterSet { get; }

        /// <summary>
        /// .. product id of device.
        /// </summary>
        string ProductId { get; }

        /// <summary>
        /// .. firmware version (PP7.2) of device.
        /// </summary>
        string FirmwareVersion { get; }

        /// <summary>
        /// .. variant code of device.
        /// </summary>
        string VariantCode { get; }
    }
    /// <summary>
    /// Adds the HMI type to the HMI device properties.
    /// </summary>
    public interface IDeviceHmi2 : IDeviceHmi
    {
        /// <summary>
        /// .. hmi type.
        /// </summary>
        HMIType HmiType { get; }
    }
    public interface IDeviceHmi3 : IDeviceHmi2
    {
        /// <summary>
        /// Clones this object and sets the deviceId to the desired one.
        /// </summary>
        /// <param name="deviceId">the desired deviceId</param>
        /// <returns></returns>
        IDeviceHmi3 CloneWithNewDeviceId(int deviceId);

        /// <summary>
        /// Clones this object and sets the hmiType to the desired one.
        /// </summary>
        /// <param name="hmiType">the desired hmiType</param>
        /// <returns></returns>
        IDeviceHmi3 CloneWithNewHmiType(HMIType hmiType);
    }

    /// <summary>
    /// Provides the specified device properties of a IDeviceHmi2
    /// </summary>
    public interface IDeviceHmi4 : IDeviceHmi3
    {
        /// <summary>
        /// User id of device.
        /// </summary>
        int DeviceId { get; }

        /// <summary>
        /// Device type code.
        /// </summary>
        int DeviceTypeCode { get; }
    }

    /// <summary>
    /// Provides the specified main (lowlevel) device base properties.
    /// </summary>
    public interface IDeviceMain : IDevice
    {
        /// <summary>
        /// .. compatibility version.
        /// </summary>
        string CompatibilityVersion { get; }

        /// <summary>
        /// .. device number.
        /// </summary>
        int DeviceNumber { get; }

        /// <summary>
        /// .. firmware version (PP7.2 file).
        /// </summary>
        string FirmwareVersion { get; }

        /// <summary>
        /// .. device is in boot mode.
        /// </summary>
        bool IsInBootloadMode { get; }

        /// <summary>
        /// .. something available
        /// </summary>
        IModule[] Modules { get; }

        /// <summary>
        /// Looks up a module by DTM file index.
        /// </summary>
        IModule GetModule(int dtmFileIndex);
    }

    /// <summary>
    /// Added as a new interface so existing IDeviceMain implementations stay valid.
    /// </summary>
    public interface IDeviceMain2 : IDeviceMain
    {
        /// <summary>
        /// .. device is direct connected (by branches etc.).
        /// </summary>
        bool IsDirectlyConnected { get; }
    }

    /// <summary>
    /// Provides the specified main (lowlevel) device base properties.
    /// </summary>
    public interface IDeviceMain3 : IDeviceMain2
    {
        /// <summary>
        /// Marks whether this main device is the main control.
        /// </summary>
        bool IsMainControl { get; }

        /// <summary>
        /// Serial number of the device.
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        /// Returns the detailed device detection method.
        /// </summary>
        string DeviceDetection { get; }
    }

    /// <summary>
    /// Main-device scan result that gives the directly connected device.
    /// </summary>
    public interface IDevicesMain : IDevices2
    {
        /// <summary>
        /// Return user id of main device.
        /// </summary>
        int GetDeviceId();
        /// <summary>
        /// Returns the device connected without branches.
        /// </summary>
        IDeviceMain GetDeviceDirectlyConnected();
    }

    public enum StatusWordBits
    {
        /// <summary>
        /// A bit mask, not a bit position: value 4 tests bit 2 of the status word.
        /// </summary>
        PumpDriveOnOff = 4,
    }
    /// <summary>
    /// Provides the specified subdevice properties.
    /// </summary>
    public interface ISubdevice : IDevice, IDevice2
    {
        /// <summary>
        /// .. is the device a fieldbus module.
        /// </summary>
        bool IsFieldbus { get; }

        /// <summary>
        /// .. users individual id of the device.
        /// </summary>
        int UserId { get; }

        /// <summary>
        /// .. firmware parameters (only for the drive and the HMI device, otherwise
        /// 'NULL').
        /// </summary>
        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use IDevices.IMotorParameters instead to access motor parameters.", false)]
        IFirmwareParameters FirmwareParameters { get; }
    }

    /// <summary>
    /// Tells whether the subdevice is inside the HMI.
    /// </summary>
    public interface ISubdevice2 : ISubdevice
    {
        bool InsideHmi { get; }
    }

    /// <summary>
    /// Represents Firmwareparameters of drive or HMI device.
    /// </summary>
    [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use interface IMotorParameters instead.", false)]
    public interface IFirmwareParameters
    {
        /// <summary>
        /// Device's capacity input value required by the standards.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        double Capacity { get; }

        /// <summary>
        /// Device's current.
        /// </summary>
        double Current { get; }

        /// <summary>
        /// Device's power factor value required by the standards.
        /// </summary>
        // ReSharper disable once InconsistentNaming
        double CosPi { get; }

        /// <summary>
        /// Device's rotation speed value required by the standards.
        /// </summary>
        int RotationSpeed { get; }
    }

    /// <summary>
    /// Provides the specified subdevice module properties.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public interface IModule
    {
        /// <summary>
        /// .. name of the module.
        /// </summary>
        string ModuleName { get; }

        /// <summary>
        /// .. compatibility version.
        /// </summary>
        string CompatibilityVersion { get; }

        /// <summary>
        /// .. firmware version (PP7.2 file).
        /// </summary>
        string FirmwareVersion { get; set; }

        /// <summary>
        /// .. module is in boot mode.
        /// </summary>
        bool IsInBootloadMode { get; }

        /// <summary>
        /// .. device type.
        /// </summary>
        int DeviceType { get; }

        /// <summary>
        /// .. content file for the selected file type.
        /// </summary>
        /// <param name="fileType"></param>
        string GetDeviceContent(int dtmFileIndex);

        /// <summary>
        /// .. file version for the selected file type.
        /// </summary>
        /// <param name="fileType"></param>
        string GetFileVersion(int dtmFileIndex);
    }

    /// <summary>
    /// Marks the module that is the main module.
    /// </summary>
    public interface IModule2 : IModule
    {
        /// <summary>
        /// .. sets the (selected) binary file version.
        /// </summary>
        bool IsMainModule { get; }
    }
    public interface IModule3 : IModule2
    {
        /// <summary>
        /// Sets the file version for the given DTM file index.
        /// </summary>
        void SetFileVersion(int dtmFileIndex, string fileversion);
    }

    // ReSharper disable once UnusedMember.Local
    public interface IModule4 : IModule3
    {
        /// <summary>
        /// .. sets the (selected) content for the selected file type.
        /// </summary>
        /// <param name="stringFileType"></param>
        /// <param name="fileContent"></param>
        void SetDeviceContent(int dtmFileIndex, string deviceContent);
    }

    // ReSharper disable once InconsistentNaming
    public interface IMotorParameter
    {
        /// <summary>
        /// The members used by IsEqual; implementers should compare all four.
        /// </summary>
        int InternalId { get; }
        uint ParameterIndex { get; }
        double? Factor { get; }
        long? RawValue { get; }
        double? ScaledValue { get; }
        bool IsEqual(IMotorParameter motorParameterToCompare);
    }

    /// <summary>
    /// The collection and a comparison over all of it.
    /// </summary>
    public interface IMotorParameters
    {
        List<IMotorParameter> MotorParameterCollection { get; }
        bool MotorParameterCollectionIsEqualTo(List<IMotorParameter> motorParameterCollectionToCompare);
    }
}
