/*
 * Records where a parameter lives: its internal id, data type and scaling factor. AddressAvailable
 * turns true only once an address is set.
 */
using Ixmetia.ProtocolContract;

namespace DRASATOR.DTMLib.Parameter
{
    public class ParameterAddressInfo
    {
        public ParameterAddressInfo()
        {
            Factor = 1;
        }

        /// <summary>
        /// Sets all four values together; the factor defaults to 1.
        /// </summary>
        public void SetAddressInformation(uint internalId, ParameterDataType parameterDataType, double factor = 1d)
        {
            InternalId = internalId;
            ParameterDataType = parameterDataType;
            AddressAvailable = true;
            Factor = factor;
            
        }

        public void SetAddressInformation(uint internalId)
        {
            // Uses the data type's default value and a factor of 1.
            SetAddressInformation(internalId, default(ParameterDataType));
        }

        public bool AddressAvailable { get; private set; }

        public ParameterDataType ParameterDataType { get; private set; }

        public uint InternalId { get; private set; }

        public double Factor { get; private set; }
    }

}
