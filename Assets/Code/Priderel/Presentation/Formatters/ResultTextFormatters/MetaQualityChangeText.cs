/*
 * Appends a fixed note explaining metaqualities to an existing message, joined with a leading
 * space.
 */
using Priderel.Core;

namespace Priderel.Presentation.Formatters.ResultTextFormatters
{
    public static class MetaQualityChangeText
    {
        public static string AppendMetaQualityMessage(this string message)
        {
            return message +
                   " [This is a metaquality! It will appear on your user profile, and may unlock new starting options in other worlds.]";
        }
    }
}
