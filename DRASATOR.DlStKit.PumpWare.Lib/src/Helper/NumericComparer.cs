/*
 * Wraps StringLogicalComparer behind the non-generic IComparer interface so that strings held as
 * objects sort naturally, with digit runs compared by numeric value. Compare keeps no state and
 * delegates straight to the static comparer, so one instance can serve any number of sorts.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DRASATOR.DlStKit.PumpWare.Lib.Helper
{
    public class NumericComparer : IComparer, IDictionary
    {
        public NumericComparer()
        {
        }

        /// <summary>
        /// The natural ordering applies only when both arguments are strings. Any other pair
        /// returns -1 and places x before y, and that includes a null on either side, because null
        /// fails the is test.
        /// </summary>
        public int Compare(object x, object y)
        {
            if (x is string && y is string)
            {
                // Example: "pump9" against "pump10" gives a negative result, because the digit
                // runs 9 and 10 are ranked by their count of significant digits before any digit
                // characters are compared.
                return StringLogicalComparer.Compare((string)x, (string)y);
            }
            else return -1;
        }

        #region IDictionary Members

        public void Add(object key, object value)
        {
            throw new NotImplementedException();
        }

        public void Clear()
        {
            throw new NotImplementedException();
        }

        public bool Contains(object key)
        {
            throw new NotImplementedException();
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            throw new NotImplementedException();
        }

        public bool IsFixedSize
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsReadOnly
        {
            get { throw new NotImplementedException(); }
        }

        public ICollection Keys
        {
            get { throw new NotImplementedException(); }
        }

        public void Remove(object key)
        {
            throw new NotImplementedException();
        }

        public ICollection Values
        {
            get { throw new NotImplementedException(); }
        }

        public object this[object key]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        #endregion

        #region ICollection Members

        public void CopyTo(Array array, int index)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsSynchronized
        {
            get { throw new NotImplementedException(); }
        }

        public object SyncRoot
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
