using System;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.DeviceTypes;
using Ixmetia.ProtocolContract;
using System.IO;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Firmware.ServiceM;

namespace DRASATOR.DTMLib.Loader
{
    /// <summary>
    /// Interface for the <c>DeviceTypeSpecifics</c> of a <c>CommDtm</c>.
    /// </summary>
    public interface IDeviceConfigLoaderCommDtm
    {
        /// <summary>
        /// Returns a <c>ParameterAddressInformation</c> object containing String of device table as DescriptionString.
        /// </summary>
        /// <param name="deviceTableParameterType">DeviceTableParameterType to be returned.</param>
        /// <returns>Parameter Address Information for device table or internal data.</returns>
        ParameterAddressInfo LoadDeviceTableParameter(DeviceTableParameterType deviceTableParameterType);

        /// <summary>
        /// Returns a <c>ParameterAddressInformation</c> object containing String of device table as DescriptionString.
        /// </summary>
        /// <param name="deviceTableParameterType">DeviceTableParameterType to be returned.</param>
        /// <param name="deviceType">DeviceType to which the device table to return refers.</param>
        /// <returns>Parameter Address Information for device table or internal data.</returns>
        ParameterAddressInfo LoadDeviceTableParameterByDeviceType(DeviceTableParameterType deviceTableParameterType, int deviceType);

        /// <summary>
        /// Same device table lookup as the other loaders, but keyed by the DTM file index instead
        /// of the device type.
        /// </summary>
        ParameterAddressInfo LoadDeviceTableParameterByDTMFileIndex(DeviceTableParameterType deviceTableParameterType, int dtmFileIndex);
        /// <summary>
        /// Method to Load the firmware information from the devices config file
        /// </summary>
        DTMFirmwareStandard LoadFirmwareInformation(int deviceTypeCode, FirmwareTimings firmwareTimings = null);

        /// <summary>
        /// Load the bin-file from the given device zip file and returns the extracted FileStream
        /// </summary>
        /// <param name="firmwareZipfile">The zipfile to unzip</param>
        /// <returns>Returns the extracted bin file</returns>
        FileInfo LoadBinFile(FirmwareZipfile firmwareZipfile, int deviceTypeCode);

        /// <summary>
        /// Gets the further information for a device file.
        /// </summary>
        /// <param name="dtmFileIndex">Relevant DTM-File-Index.</param>
        /// <returns>Instance of DeviceFileInfo containing the requested information.</returns>
        DeviceFileInfo LoadDeviceFileInfo(int dtmFileIndex);

        /// <summary>
        /// Gets the further information for every device file to a device type.
        /// </summary>
        /// <param name="deviceType">Relevant DeviceType.</param>
        /// <returns>Array of DeviceFileInfo containing the requested information.</returns>
        DeviceFileInfo[] LoadDeviceFileInfos(int deviceType);

        /// <summary>
        /// Keyed by the same int device type as LoadFirmwareTimings and LoadDeviceFileInfos.
        /// </summary>
        FirmwareFilesSettings LoadFirmwareFilesSettings(int deviceType);

        /// <summary>
        /// Load the mhx-file from the given device zip file and returns the extracted FileStream
        /// </summary>
        /// <param name="firmwareZipfile">The zipfile to unzip</param>
        /// <returns>Returns the extracted mhx file</returns>
        FileInfo LoadMhxFile(FirmwareZipfile firmwareZipfile, int deviceTypeCode);

        /// <summary>
        /// Method to Load the timing information from the devices config file
        /// </summary>
        /// <param name="deviceType">Device type's file contains timings.</param>
        FirmwareTimings LoadFirmwareTimings(int deviceType);

        /// <summary>
        /// Method to Load the protocol timing information from the devices config file
        /// </summary>
        /// <param name="deviceType">Device type's file contains timings.</param>
        ProtocolTimings LoadProtocolTimings(int deviceType);

        /// <summary>
        /// Method to Load the protocol timing information of a module
        /// </summary>
        ProtocolTimings LoadProtocolTimingsMainModule();

        /// <summary>
        /// Takes the int device type used by the other loader methods.
        /// </summary>
        string LoadTypeName(int deviceType);

        /// <summary>
        /// Checks wether the passed deviceType is known by the DeviceConfigXML file
        /// </summary>
        /// <param name="deviceType">deviceType to check</param>
        /// <returns>true if device type exists</returns>
        Boolean IsDeviceTypeExists(int deviceType);

        /// <summary>
        /// dataType falls back to default(ParameterDataType) and factor to 1. Optional values are
        /// compiled into callers, so changing them requires rebuilding callers.
        /// </summary>
        ParameterAddressInfo GetParameterAdressInformation(StandardRegisters register, ParameterDataType dataType = default(ParameterDataType), double factor = 1);

        /// <summary>
        /// Compatibility version of device files.
        /// </summary>
        /// <returns>String containing device files compatibility version</returns>
        string ReadCompatibilityVersion();

        /// <summary>
        /// Read-only flag beside ReadCompatibilityVersion. It takes no device type argument.
        /// </summary>
        bool ReadIsDowngradeInReverseOrder();

        /// <summary>
        /// A FileInfo can describe a path that does not exist, so check Exists before reading.
        /// </summary>
        FileInfo GetDeviceConfigFile();

        /// <summary>
        /// Nullable: callers must handle null before using the value.
        /// </summary>
        int? GetDeviceTypeMainModule();
    }
}
