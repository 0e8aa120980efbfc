using System;
using DRASATOR.DTMLib.Firmware;
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Loader
{
    /// <summary>
    /// Interface for the <c>DeviceTypeSpecifics</c> of a <c>DeviceDtm</c>.
    /// </summary>
    public interface IDeviceConfigLoaderDeviceDtm
    {
        /// <summary>
        /// Method to Load the DataType of a register from the devices config file
        /// </summary>
        ParameterDataType GetDataType(StandardRegisters register);

        /// <summary>
        /// Method to Load the internal ID of a register from the devices config file
        /// </summary>
        UInt32? GetInternalId(StandardRegisters register);
    }
}
