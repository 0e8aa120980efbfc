/*
 * Describes an unsigned-integer number data object. Unlike the float kind, it sets no default
 * value; it inherits range and dimension and allows upload and download.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public class UIntDataObjectDescriptor : NumberDataObjectDescriptor
    {
        #region Properties

        public override bool IsUpDownloadAllowed
        {
            get { return true; }
        }
        #endregion
    }
}
