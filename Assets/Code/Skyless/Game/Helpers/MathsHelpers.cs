/*
 * Cuts a float down to a fixed number of decimal places, rounding toward zero.
 */
using System;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    public static class MathsHelpers
    {
        /// <summary>
        /// Example: 3.14159 with 2 digits gives 314.159, truncated to 314, then divided to give
        /// 3.14. For -1.239, truncating toward zero gives -1.23.
        /// </summary>
        public static float Truncate(this float value, int digits)
        {
            var mult = Math.Pow(10.0, digits);
            var result = Math.Truncate(mult*value)/mult; 
            return (float) result;
        }
    }
}
