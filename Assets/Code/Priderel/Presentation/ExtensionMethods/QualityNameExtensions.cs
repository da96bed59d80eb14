using Priderel.Core;

namespace Priderel.Presentation.ExtensionMethods
{
    /// <summary>
    /// Quality names as the requirement texts show them.
    /// </summary>
    public static class QualityNameExtensions
    {
        /// <returns>The quality's name without the colon some names end with ("Connected:" gives "Connected")</returns>
        public static string RemoveTrailingColon(this Quality quality)
        {
            // A null name gives an empty string. Spaces are trimmed before and after the colon, so
            // "Connected: " gives "Connected".
            var name = (quality.Name ?? string.Empty).TrimEnd();
            // Only one colon is removed: "A::" gives "A:".
            return name.EndsWith(":") ? name.Substring(0, name.Length - 1).TrimEnd() : name;
        }
    }
}
