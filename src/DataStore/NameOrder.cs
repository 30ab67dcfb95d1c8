using System;
using System.Collections.Generic;
using System.Linq;

namespace NorvoNo.DataStore
{
    /// <summary>
    /// The stores' sorting and first-letter filter on names. Done here rather than in SQL, whose
    /// LIKE and NOCASE ignore case for ASCII letters only.
    /// </summary>
    internal static class NameOrder
    {
        public static List<T> SortByName<T>(IEnumerable<T> items, Func<T, string> name)
        {
            return items
                .OrderBy(i => name(i) ?? string.Empty, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        public static List<T> StartingWith<T>(IEnumerable<T> items, Func<T, string> name, string letter)
        {
            if (string.IsNullOrEmpty(letter))
            {
                return SortByName(items, name);
            }

            return SortByName(items.Where(i => (name(i) ?? string.Empty).StartsWith(letter, StringComparison.OrdinalIgnoreCase)), name);
        }
    }
}
