using Priderel.Core;

namespace Priderel.Presentation.ExtensionMethods
{
    /// <summary>
    /// Level ranges as the requirement texts show them.
    /// </summary>
    public static class QualityQuantityExtensions
    {
        /// <returns>"3" for a single level, else "between 2 and 5"</returns>
        public static string DescribeRange(this int min, int max)
        {
            // min and max are not reordered; the text keeps them as given.
            return min == max ? min.ToString() : "between " + min + " and " + max;
        }

        /// <returns>The quality's name and the range: "[q-name]Watchful[/q-name] between 2 and 5"</returns>
        public static string DescribeRange(this Quality quality, int min, int max)
        {
            // Any trailing colon is dropped before the name goes between the q-name tags.
            return "[q-name]" + quality.RemoveTrailingColon() + "[/q-name] " + min.DescribeRange(max);
        }
    }
}
