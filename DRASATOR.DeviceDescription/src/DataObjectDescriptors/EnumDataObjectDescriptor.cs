/*
 * Describes an enumerated data object whose default value starts at 0. The constructor gives
 * Enumeration a fresh EnumerationDescriptor, so a new instance has no null Enumeration until it is
 * reassigned. Upload and download are allowed.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public class EnumDataObjectDescriptor : DataObjectDescriptor
    {
        public EnumDataObjectDescriptor()
        {
            DefaultValue = 0;
            Enumeration = new EnumerationDescriptor();
        }

        #region Properties

        [DataMember]
        public EnumerationDescriptor Enumeration { get; set; }

        public override bool IsUpDownloadAllowed
        {
            get { return true; }
        }

        #endregion
    }
}
