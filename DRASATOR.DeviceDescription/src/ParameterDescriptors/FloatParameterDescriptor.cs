using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.ParameterDescriptors
{
    /// <summary>
    /// Float parameter descriptor.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FloatParameterDescriptor : NumberParameterDescriptor
    {
    }
}
