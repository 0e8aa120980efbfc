/*
 * Describes a floating-point number data object with a default of 0.0 and upload and download
 * allowed. Its range and dimension come from NumberDataObjectDescriptor.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public class FloatDataObjectDescriptor : NumberDataObjectDescriptor
    {
        public FloatDataObjectDescriptor()
        {
            DefaultValue = 0.0;
        }

        public override bool IsUpDownloadAllowed
        {
            get { return true; }
        }
    }
}
