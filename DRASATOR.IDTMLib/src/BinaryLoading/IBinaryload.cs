/*
 * Declares how device binaries are fetched: online by user id or for the HMI, and offline from HMI
 * and fieldbus module types. IBinaryload2 redeclares all four methods with new, returning
 * DeviceBinary2. Its offline forms also take a motor parameter list, and the non-HMI offline form
 * takes a module type as well.
 */
using System;
using System.Collections.Generic;
using DRASATOR.IDTMLib.DeviceInformation;

namespace DRASATOR.IDTMLib.BinaryLoading
{
    public interface IBinaryload
    {
        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.", false)]
        DeviceBinary GetBinaryDdfData(int userId);

        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.", false)]
        DeviceBinary GetBinaryDdfDataHMI();

        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.", false)]
        DeviceBinary GetBinaryDdfDataHMIOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, HMIType hmiType);

        [Obsolete("Will not be supported anymore since Comm DTM 2.2. Please use method from IBinaryload2 interface instead.", false)]
        DeviceBinary GetBinaryDdfDataOffline(HMIType internalHmiType, FieldbusModuleType internalFieldbusType, FieldbusModuleType fieldbusModuleType);
    }

    ///<summary>
    /// This interface provides Binaryloading methods
    ///</summary>
    public interface IBinaryload2 : IBinaryload
    {
        /// <summary>
        /// Here and in the next method, new hides a base member with the same parameters. An
        /// implementer must still supply the IBinaryload versions, and callers that hold an
        /// IBinaryload reference reach those versions, not these.
        /// </summary>
        new DeviceBinary2 GetBinaryDdfData(int userId);

        new DeviceBinary2 GetBinaryDdfDataHMI();

        new DeviceBinary2 GetBinaryDdfDataHMIOffline(HMIType internalHmiType,
            FieldbusModuleType internalFieldbusType,
            HMIType hmiType,
            List<MotorParameter> motorParameterCollection);

        new DeviceBinary2 GetBinaryDdfDataOffline(HMIType internalHmiType,
            FieldbusModuleType internalFieldbusType,
            FieldbusModuleType fieldbusModuleType,
            List<MotorParameter> motorParameterCollection,
            ModuleType moduleType);
    }
}
