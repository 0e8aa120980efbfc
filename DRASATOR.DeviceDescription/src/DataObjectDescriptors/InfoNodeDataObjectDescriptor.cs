/*
 * Marks a data-object kind that adds no data members and reports upload and download as not
 * allowed.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public class InfoNodeDataObjectDescriptor : DataObjectDescriptor
    {
        public override bool IsUpDownloadAllowed
        {
            get { return false; }
        }
    }
}
