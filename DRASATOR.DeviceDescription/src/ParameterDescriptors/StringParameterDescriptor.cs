using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// String parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class StringParameterDescriptor : ParameterDescriptor
    {
    }
}
