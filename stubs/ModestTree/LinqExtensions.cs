// Stand-in for ModestTree.LinqExtensions (Zenject's helper library): the enumerable helpers the game calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModestTree
{
    public static class LinqExtensions
    {
        public static bool IsEmpty<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.Any();
        }

        public static IEnumerable<T> Reversed<T>(this IEnumerable<T> enumerable)
        {
            return enumerable.Reverse();
        }

        public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
        {
            foreach (var item in enumerable)
            {
                action(item);
            }
        }
    }
}
