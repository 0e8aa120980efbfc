using System;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    /// <summary>
    /// A data object that is only executed. Upload and download always return false.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FunctionDataObjectDescriptor : DataObjectDescriptor
    {
        /// <summary>
        /// A function can be neither read nor written.
        /// Only executed.
        /// </summary>
        public override bool IsUpDownloadAllowed
        {
            get { return false; }
        }
    }
}
