/*
 * Exposes an enumeration parameter's items to remote callers. The constructor fills an
 * ordinal-to-item-id map from the descriptor's enumeration. The indexer resolves an ordinal
 * through that map to the item's label and wraps it in a proxy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.IDTMKitRemote.Kernel;

namespace DRASATOR.DTMLib.Remoting
{
    public class RemoteEnumeration : RemotingObject, IEnumeration
    {
        private readonly EnumParameterDescriptor mEnumParameterDescriptor;
        /// <summary>
        /// Keyed by ordinal. Dictionary.Add throws ArgumentException on a duplicate ordinal, so the
        /// constructor fails if the enumeration repeats one.
        /// </summary>
        private readonly Dictionary<long, string> mOrdinal2ItemId = new Dictionary<long, string>();

        public RemoteEnumeration(EnumParameterDescriptor enumParameterDescriptor)
        {
            if (enumParameterDescriptor == null)
            {
                throw new ArgumentNullException(nameof(enumParameterDescriptor));
            }

            mEnumParameterDescriptor = enumParameterDescriptor;

            // The cast fails with InvalidCastException if the descriptor's data object is not an
            // enum data object descriptor.
            foreach (var enumerationItem in ((DRASATOR.DeviceDescription.DataObjectDescriptors.EnumDataObjectDescriptor)mEnumParameterDescriptor.DataObject).Enumeration.Items)
            {
                mOrdinal2ItemId.Add(enumerationItem.Ordinal, enumerationItem.ItemId);
            }
        }

        public ICollection Ordinals => mOrdinal2ItemId.Keys;

        /// <summary>
        /// An unknown ordinal throws ArgumentException. A known one is mapped to its item id, whose
        /// label is looked up and wrapped in a new proxy on every access.
        /// </summary>
        public ILabel this[long ordinal]=> mOrdinal2ItemId.ContainsKey(ordinal) ? new RemoteProxyLabel(mEnumParameterDescriptor.EnumerationItemLabels[mOrdinal2ItemId[ordinal]]) : throw new ArgumentException($"The specified ordinal '{ordinal}' does not exist.");

    }
}
