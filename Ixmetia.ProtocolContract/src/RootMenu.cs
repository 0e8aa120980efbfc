/*
 * Obsolete directed command holding menu entries, each an index with an on/off flag, plus the
 * internal id of the list data object; the attribute points callers to parameter upload and
 * download instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Ixmetia.ProtocolContract
{
    [Serializable]
    [DataContract()]
    [Obsolete("RootMenu should no longer be used. Use Parameter upload / download to change the root menu.")]
    public class RootMenu : CommandDirected
    {
        [Serializable]
        [DataContract()]
        public class RootMenuEntry
        {
            [DataMember()]
            public int MenuIndex;

            [DataMember()]
            public bool IsOn;
        }

        [DataMember()]
        public List<RootMenuEntry> Entries;

        [DataMember()]
        public int InternalIdOfListDataObject;

        public RootMenu()
        {
            // Entries starts empty rather than null.
            this.Entries = new List<RootMenuEntry>();
        }
    }
}
