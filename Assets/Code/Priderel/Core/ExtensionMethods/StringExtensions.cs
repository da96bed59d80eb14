/*
 * Small string helpers for display and checks: joining lists as commas or HTML list items, turning
 * CRLF into line breaks, checking email syntax, falling back when a string is blank, filling
 * "{name}" tokens and adding a plural "s".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Priderel.Core.ExtensionMethods
{
    public static class StringExtensions
    {
        public static string LineBreaksAsHtml(this string theString)
        {
            return theString.Replace("\r\n", "<br />");
        }

        public static string AsCommaSeparatedList(this IEnumerable<string> strings)
        {
            // The sequence is enumerated twice, once by Any and once by Join.
            if (!strings.Any())
            {
                return string.Empty;
            }

            return string.Join(", ", strings.ToArray());
        }

        public static string AsHtmlList(this IEnumerable<string> strings)
        {
            return "<ul>" + string.Join(string.Empty, strings.Select(x => "<li>" + x + "</li>").ToArray()) + "</ul>";
        }

        public static bool IsValidEmail(this string s)
        {
            // Matches the whole string against a local part (dotted words or a quoted string), an
            // '@', and a bracketed numeric address or a dotted host ending in two or more letters.
            // A new Regex is built on each call.
            Regex check = new Regex("^(([^<>()[\\]\\\\.,;:\\s@\\\"]+(\\.[^<>()[\\]\\\\.,;:\\s@\\\"]+)*)|(\\\".+\\\"))@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\])|(([a-zA-Z\\-0-9]+\\.)+\\.[0-9]{1,3}\\])|(([a-zA-Z\\-0-9]+\\.)+[a-zA-Z]{2,}))$");
            return check.IsMatch(s);
        }

        public static string Coalesce(this string s, object replacement)
        {
            // A null, empty or whitespace-only string is replaced by replacement.ToString().
            return string.IsNullOrEmpty((s ?? string.Empty).Trim()) ? replacement.ToString() : s;
        }

        public static string ReplaceTokens(this string s, Dictionary<string, string> replacements)
        {
            if (replacements == null)
            {
                return s;
            }

            // Each key is wrapped in braces, so with who mapped to world, "Hi {who}" becomes "Hi
            // world". Replacements run one after another, so a token that appears inside an
            // inserted value can be replaced by a later pair.
            return replacements.Aggregate(s, (current, replacement) => current.Replace(string.Format("{{{0}}}", replacement.Key), replacement.Value));
        }

        public static string PluralizeIfCountNotOne(this string str, int count)
        {
            // Only a count of exactly 1 stays singular; 0 and negative counts also get an "s".
            if (count == 1)
            {
                return str;
            }
            else
            {
                return str + "s";
            }
        }
    }
}
