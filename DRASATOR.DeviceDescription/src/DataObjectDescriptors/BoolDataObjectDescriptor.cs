/*
 * Describes a boolean data object whose default value starts as false and which reports upload and
 * download as allowed.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public class BoolDataObjectDescriptor : DataObjectDescriptor
    {
        public BoolDataObjectDescriptor()
        {
            DefaultValue = false;
        }

        public override bool IsUpDownloadAllowed
        {
            get { return true; }
        }
    }
}
