// Stands in for the DTM toolkit's common library (Ixmetia.Common): read-only dictionary with an
// empty form.
using System.Collections.Generic;

namespace Ixmetia.Common.Collections
{
    public class ReadOnlyDictionary<TKey, TValue> : System.Collections.ObjectModel.ReadOnlyDictionary<TKey, TValue>
    {
        public ReadOnlyDictionary() : base(new Dictionary<TKey, TValue>()) { }

        public ReadOnlyDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
    }
}
