// Stands in for the DTM toolkit's common library (Ixmetia.Common): sequence helpers.
using System;
using System.Collections.Generic;

namespace Ixmetia.Common.ExtensionMethods
{
    public static class EnumerableExtension
    {
        /// <summary>Each item followed by all of its descendants (depth first); null children count as none.</summary>
        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, Func<T, IEnumerable<T>> children)
        {
            foreach (var item in source)
            {
                yield return item;
                var subItems = children(item);
                if (subItems == null) continue;
                foreach (var subItem in subItems.Flatten(children)) yield return subItem;
            }
        }

        /// <summary>The first item of each key, in source order.</summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (seen.Add(keySelector(item))) yield return item;
            }
        }
    }
}
