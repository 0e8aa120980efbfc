/*
 * Ranks access levels as integers: the special levels None, Nobody and Everybody are negative,
 * while Customer through Develop count up from 0.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription
{
    [Serializable]
    public enum AccessLevel
    {
        [EnumMember] None = -3,
        [EnumMember] Nobody = -2,
        [EnumMember] Everybody = -1,
        [EnumMember] Customer = 0,
        [EnumMember] Service = 1,
        [EnumMember] Factory = 2,
        [EnumMember] Develop = 3 //added from 2.8
    }
}
