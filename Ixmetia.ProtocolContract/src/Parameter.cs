using System;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    [KnownType(typeof(ParameterTypeUsedInProtocol))]
    public class Parameter
    {
        [DataMember()]
        public int DeviceAddress;

        [DataMember()]
        public uint InternalId;

        [DataMember()]
        public string Name;

        /// <summary>
        /// Has no DataMember attribute, so it is not included in serialization and is lost after a
        /// round trip.
        /// </summary>
        public Type DeviceDataType;

        [DataMember()]
        public string Value;

        [DataMember()]
        public ParameterTypeUsedInProtocol ParameterTypeUsedInProtocol;

        [DataMember()]
        public string MapToVariable;

        [DataMember()]
        public ParameterDataType ParameterDataType;

        /// <summary>
        /// The protcol dependent SubDeviceIndex. Allow multi pumps. Ignored if smaller than 1.
        /// </summary>
        [DataMember()]
        public uint SubDeviceIndex;

        /// <summary>
        /// If true, the parameter is a function. 
        /// </summary>
        [DataMember]
        public bool IsFunction;
    }
}
