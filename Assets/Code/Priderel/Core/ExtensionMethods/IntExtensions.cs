/*
 * Small integer helpers for repeating an action and testing a closed range.
 */
using System;

namespace Priderel.Core.ExtensionMethods
{
    public static class IntExtensions
    {

        /// <summary>
        /// The block gets indexes 0 to count-1. A zero or negative count runs it no times.
        /// </summary>
        public static void Times(this int count, Action<int> block) {
            for(int i = 0; i < count; i++) {
                block(i);
            }
        }

        public static bool Between(this int item, int lower, int higher) {
            // Both ends are inclusive, so 5.Between(1, 5) is true. If lower is greater than
            // higher, the result is false.
            return item >= lower && item <= higher;
        }

    }
}
