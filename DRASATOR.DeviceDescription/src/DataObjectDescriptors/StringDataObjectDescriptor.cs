/*
 * Describes a string data object whose default value starts as an empty string, with its length
 * limit held in the int MaxLength. Upload and download are allowed.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public class StringDataObjectDescriptor : DataObjectDescriptor
    {
        #region ctor

        public StringDataObjectDescriptor()
        {
            DefaultValue = "";
        }
        #endregion

        #region properties

        [DataMember]
        public int MaxLength { get; set; }
        #endregion

        public override bool IsUpDownloadAllowed
        {
            get { return true; }
        }
    }
}
