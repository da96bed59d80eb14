/*
 * Groups tagged items into a dictionary keyed by a normalised tag, with each group sorted by name.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;

namespace Priderel.Core.ExtensionMethods.IEnumerableExtension {
    public static class GroupByExtensions 
    {
        public static Dictionary<string, List<T>> GroupByTag<T>(this IEnumerable<T> taggedItems) where T : ITagged
        {
            return taggedItems
            .OrderBy(x => x.Name)
            .GroupBy(x => (x.Tag ?? string.Empty).ToUpper().Trim())
            .OrderBy(x => x.Key)
            .ToDictionary(key => key.Key, group => group.ToList());
        }
    }
}
