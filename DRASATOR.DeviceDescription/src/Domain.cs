/*
 * Declares a two-member enum that both binary and data-contract serializers can handle.
 */
using System;

namespace DRASATOR.DeviceDescription
{

    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public enum Domain
    {
        /// <summary>
        /// With no Value given, each member is serialized under its own name.
        /// </summary>
        [System.Runtime.Serialization.EnumMember]
        Local,
        [System.Runtime.Serialization.EnumMember]
        Global
    }
}
