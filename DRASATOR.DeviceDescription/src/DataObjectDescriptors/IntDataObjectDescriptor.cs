/*
 * Describes an integer number data object that inherits range and dimension, sets no default value
 * of its own, and allows upload and download.
 */
using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public class IntDataObjectDescriptor : NumberDataObjectDescriptor
    {
        #region Properties

        public override bool IsUpDownloadAllowed
        {
            get { return true; }
        }
        #endregion
    }
}
