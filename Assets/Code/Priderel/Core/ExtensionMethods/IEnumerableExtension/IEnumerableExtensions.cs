/*
 * Wraps one value as a lazily produced single-element sequence.
 */
using System.Collections.Generic;

namespace Priderel.Core.ExtensionMethods.IEnumerableExtension
{
    public static class IEnumerableExtensions
    {
        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }
    }
}
