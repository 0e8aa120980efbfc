/*
 * Contract for reading device configuration. It covers parameter addressing for device-table
 * entries and standard registers, plus firmware information, timings, type names and bin or mhx
 * files from a firmware zip. Most lookups are keyed by device type code or register.
 */
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Parameter;
using System.IO;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Loader
{
  public interface IDeviceConfigLoader
  {
    ParameterAddressInfo LoadDeviceTableParameter(DeviceTableParameterType deviceTableParameterType);

    DTMFirmwareStandard LoadFirmwareInformation(int deviceTypeCode);

    FileInfo LoadBinFile(FirmwareZipfile firmwareZipfile, int deviceTypeCode);

    FileInfo LoadMhxFile(FirmwareZipfile firmwareZipfile, int deviceTypeCode);

    FirmwareTimings LoadFirmwareTimings(int deviceTypeCode);

    string LoadTypeName(int deviceTypeCode);

    uint? GetInternalId(StandardRegisters register);

    /// <summary>
    /// dataType and factor are optional, defaulting to the enum's default value and 1.
    /// </summary>
    ParameterAddressInfo GetParameterAdressInformation(StandardRegisters register, ParameterDataType dataType = default(ParameterDataType), double factor = 1);

    ParameterDataType GetDataType(StandardRegisters register);
  }
}
