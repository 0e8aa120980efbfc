/*
 * Describes a list data object that holds a maximum list size and default elements stored as
 * ushort values. The constructor starts DefaultElements as an empty list, and the class reports
 * upload and download as allowed.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace DRASATOR.DeviceDescription.DataObjectDescriptors
{
    [Serializable]
    [DataContract]
    public class ListDataObjectDescriptor : DataObjectDescriptor
    {
        #region ctor

        public ListDataObjectDescriptor()
        {
            DefaultElements = new List<ushort>();
        }

        #endregion

        #region properties

        [DataMember]
        public uint MaxListSize { get; set; }

        [DataMember]
        public List<ushort> DefaultElements { get; set; } // uint16_t of modules

        #endregion

        public override bool IsUpDownloadAllowed => true;
    }
}
