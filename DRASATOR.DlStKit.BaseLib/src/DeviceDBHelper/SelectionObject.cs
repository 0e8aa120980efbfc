/*
 * Holds the items of one selection: a reference string and a list of pairs that map an ordinal to
 * a string value. AddOrdinal appends items to the list, and the two lookups find an item by
 * scanning the list for either its ordinal or its string value.
 */
using System;
using System.Collections.Generic;

namespace DRASATOR.DlStKit.BaseLib.DeviceDBHelper
{
    /// <summary>
    /// This class hold information around the data referenced selection (eg. LOGOUTTYPE).
    /// </summary>
    public class SelectionObject
    {
        public String SelectionName
        {
            get { return mSelectionName; }
            set { mSelectionName = value; }
        }
        private string mSelectionName= "";

        public String Reference
        {
            get { return mReference; }
            set { mReference = value; }
        }
        private string mReference = "";

        public List<NamedOrdinalItem> Ordinals
        {
            get { return mOrdinals; }
        }
        private uint mParameterID = 0;
        private List<NamedOrdinalItem> mOrdinals = new List<NamedOrdinalItem>();

        /// <summary>
        /// Use this overload when the new item is not needed; the discarded local exists only to
        /// fill the ref parameter.
        /// </summary>
        public int AddOrdinal(int Ordinal, string StringValue, string Description)
        {
            NamedOrdinalItem Trash = null;
            return AddOrdinal(Ordinal, StringValue, Description, ref Trash);
        }

        /// <summary>
        /// Appends without checking for duplicates and always returns 0. Item hands back the
        /// instance that is now in the list, so the caller can edit it there.
        /// </summary>
        public int AddOrdinal(int Ordinal, string StringValue, string Description, ref NamedOrdinalItem Item)
        {
            int iResult = 0;

            NamedOrdinalItem Ord = new NamedOrdinalItem();
            Ord.Ordinal = Ordinal;
            Ord.StringValue = StringValue;
            Ord.InternalID = mParameterID;
            Ord.Description = Description;
            mOrdinals.Add(Ord);

            Item = Ord;

            return iResult;
        }

        /// <summary>
        /// The first match in insertion order wins, so if an ordinal was added twice, the earlier
        /// item is returned. Returns null when nothing matches.
        /// </summary>
        public NamedOrdinalItem GetItemByOrdinal(int Ordinal)
        {
            foreach (NamedOrdinalItem Item in mOrdinals)
            {
                if (Item.Ordinal == Ordinal)
                {
                    return Item;
                }
            }
            return null;
        }
        /// <summary>
        /// String == compares ordinally and is case-sensitive. The first match wins, and null means
        /// not found.
        /// </summary>
        public NamedOrdinalItem GetItemByStringValue(string StringValue)
        {
            foreach (NamedOrdinalItem Item in mOrdinals)
            {
                if (Item.StringValue == StringValue)
                {
                    return Item;
                }
            }
            return null;
        }

    }
}
