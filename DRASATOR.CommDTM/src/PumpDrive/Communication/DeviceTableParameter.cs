/*
 * Maps one logical device parameter to the address and data type it has on each module kind, so a
 * caller can look it up by module type and, for fieldbus modules, also by fieldbus type. The
 * setters write into four ParameterAddressInfo objects, either all at once, only the three
 * subdevice ones, one kind at a time, or LON and Profibus together. Every setter overload without
 * a data type forwards ParameterDataType.NoType to the overload that takes one. The pump-drive
 * device-table manager reads through GetAddressInformation and checks AddressAvailable on the
 * result before it builds a read, throwing when no address is available.
 */
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.ProtocolContract;

namespace DRASATOR.CommDTM.PumpDrive.Communication
{
    /// <summary>
    /// Holds one address and data type per module kind for one logical parameter: HMI, drive, LON
    /// fieldbus and Profibus fieldbus. Each address starts out as a new ParameterAddressInfo until
    /// a setter fills it.
    /// </summary>
    public class DeviceTableParameter
    {
        /// <summary>
        /// These fields are only assigned here. The setters call SetAddressInformation on these
        /// same objects instead of replacing them, so an object returned by GetAddressInformation
        /// is the one that later setter calls act on.
        /// </summary>
        private ParameterAddressInfo mAddressInformationHMI = new ParameterAddressInfo();
        private ParameterAddressInfo mAddressInformationDrive = new ParameterAddressInfo();
        private ParameterAddressInfo mAddressInformationLON = new ParameterAddressInfo();
        private ParameterAddressInfo mAddressInformationProfibus = new ParameterAddressInfo();

        public DeviceTableParameter()
        {

        }

        /// <summary>
        /// Only Drive, Fieldbus and HMI are handled, and any other module type throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public ParameterAddressInfo GetAddressInformation(ModuleType moduleType, FieldbusModuleType fieldbusModuleType)
        {
            // The fieldbus type is looked at only for Fieldbus. Example: (Fieldbus, Profibus)
            // returns the Profibus entry, while (Drive, LON) returns the drive entry because LON
            // is ignored for a drive.
            switch (moduleType)
            {
                case ModuleType.Drive:
                    return mAddressInformationDrive;
                // A fieldbus module needs its fieldbus type as well. NoFieldbus throws here.
                case ModuleType.Fieldbus:
                    switch (fieldbusModuleType)
                    {
                        case FieldbusModuleType.LON:
                            return mAddressInformationLON;
                        case FieldbusModuleType.Profibus:
                            return mAddressInformationProfibus;
                        default:
                            throw new System.ArgumentOutOfRangeException("fieldbusModuleType");
                    }
                case ModuleType.HMI:
                    return mAddressInformationHMI;
                default:
                    throw new System.ArgumentOutOfRangeException("moduleType");
            }
        }

        /// <summary>
        /// Safe for Drive and HMI only, because Fieldbus with NoFieldbus throws.
        /// </summary>
        public ParameterAddressInfo GetAddressInformation(ModuleType moduleType)
        {
            return GetAddressInformation(moduleType, FieldbusModuleType.NoFieldbus);
        }

        /// <summary>
        /// The arguments come in the order HMI, drive, Profibus, LON, but the fields are written
        /// HMI, drive, LON, Profibus. Callers must follow the parameter order, or the LON and
        /// Profibus addresses end up swapped.
        /// </summary>
        public void SetAddressInformation(uint internalIdHmi, ParameterDataType dataTypeHmi,
            uint internalIdDrive, ParameterDataType dataTypeDrive,
            uint internalIdProfibus, ParameterDataType dataTypeProfibus,
            uint internalIdLON, ParameterDataType dataTypeLON)
        {
            mAddressInformationHMI.SetAddressInformation(internalIdHmi, dataTypeHmi, 1);
            mAddressInformationDrive.SetAddressInformation(internalIdDrive, dataTypeDrive, 1);
            mAddressInformationLON.SetAddressInformation(internalIdLON, dataTypeLON, 1);
            mAddressInformationProfibus.SetAddressInformation(internalIdProfibus, dataTypeProfibus, 1);
        }

        /// <summary>
        /// The data types become Undefined, so the read relies on the reader to resolve the type.
        /// </summary>
        public void SetAddressInformation(uint internalIdHmi,
            uint internalIdDrive,
            uint internalIdProfibus,
            uint internalIdLON)
        {
            SetAddressInformation(internalIdHmi, ParameterDataType.NoType,
                internalIdDrive, ParameterDataType.NoType,
                internalIdProfibus, ParameterDataType.NoType,
                internalIdLON, ParameterDataType.NoType);
        }

        public void SetAddressInformationSameForAll(uint internalId)
        {
            // This goes through the overload without data types, so all four kinds get this ID
            // with NoType. Use the overload below to give all four kinds a real data type.
            SetAddressInformation(internalId, internalId, internalId, internalId);
        }

        public void SetAddressInformationSameForAll(uint internalId, ParameterDataType parameterDataType)
        {
            SetAddressInformation(internalId, parameterDataType, internalId, parameterDataType, internalId, parameterDataType, internalId, parameterDataType);
        }

        /// <summary>
        /// Leaves the HMI address unchanged. Use this for parameters that only subdevices have.
        /// </summary>
        public void SetAddressInformationSubdevices(
            uint internalIdDrive, ParameterDataType dataTypeDrive,
            uint internalIdProfibus, ParameterDataType dataTypeProfibus,
            uint internalIdLON, ParameterDataType dataTypeLON)
        {
            // This writes the same three objects as the eight-argument setter, without the HMI
            // one. Calling this together with SetAddressInformationHmi gives the same result as
            // the eight-argument setter.
            mAddressInformationDrive.SetAddressInformation(internalIdDrive, dataTypeDrive, 1);
            mAddressInformationLON.SetAddressInformation(internalIdLON, dataTypeLON, 1);
            mAddressInformationProfibus.SetAddressInformation(internalIdProfibus, dataTypeProfibus, 1);
        }

        public void SetAddressInformationSubdevices(uint internalIdDrive,
            uint internalIdProfibus,
            uint internalIdLON)
        {
            // The order is drive, Profibus, LON, the same as in the overload above, and NoType is
            // passed for each of them.
            SetAddressInformationSubdevices(internalIdDrive, ParameterDataType.NoType,
                internalIdProfibus, ParameterDataType.NoType,
                internalIdLON, ParameterDataType.NoType);
        }

        public void SetAddressInformationHmi(uint internalId)
        {
            SetAddressInformationHmi(internalId, ParameterDataType.NoType);
        }

        public void SetAddressInformationHmi(uint internalId, ParameterDataType dataType)
        {
            mAddressInformationHMI.SetAddressInformation(internalId, dataType, 1);
        }

        public void SetAddressInformationDrive(uint internalId)
        {
            SetAddressInformationDrive(internalId, ParameterDataType.NoType);
        }

        public void SetAddressInformationDrive(uint internalId, ParameterDataType dataType)
        {
            mAddressInformationDrive.SetAddressInformation(internalId, dataType, 1);
        }

        public void SetAddressInformationLON(uint internalId)
        {
            SetAddressInformationLON(internalId, ParameterDataType.NoType);
        }

        public void SetAddressInformationLON(uint internalId, ParameterDataType dataType)
        {
            mAddressInformationLON.SetAddressInformation(internalId, dataType, 1);
        }

        public void SetAddressInformationProfibus(uint internalId)
        {
            SetAddressInformationProfibus(internalId, ParameterDataType.NoType);
        }

        public void SetAddressInformationProfibus(uint internalId, ParameterDataType dataType)
        {
            mAddressInformationProfibus.SetAddressInformation(internalId, dataType, 1);
        }

        /// <summary>
        /// NoType is forwarded, so both fieldbus kinds get this ID with no data type.
        /// </summary>
        public void SetAddressInformationFieldbus(uint internalId)
        {
            SetAddressInformationFieldbus(internalId, ParameterDataType.NoType);
        }

        /// <summary>
        /// LON and Profibus modules share this address.
        /// </summary>
        public void SetAddressInformationFieldbus(uint internalId, ParameterDataType dataType)
        {
            // Example: SetAddressInformationFieldbus(id, type) leaves the LON and Profibus entries
            // the same as calling the LON and Profibus setters one by one with id and type. The
            // drive and HMI entries stay as they were.
            SetAddressInformationLON(internalId, dataType);
            SetAddressInformationProfibus(internalId, dataType);
        }
    }
}
