/*
 * Holds the quality name and variable name split from a 'Quality(Variable)' argument, as qvd
 * tokens use.
 */
using System.Text.RegularExpressions;

namespace Priderel.Presentation.Formatters
{
    public class QualityVariableInfo
    {
        public string QualityName { get; set; }

        public string VariableName { get; set; }

        public static QualityVariableInfo Parse(string text)
        {
            // Anchored pattern: the text before the first '(' is the quality name and the text
            // inside the closing parentheses is the variable. For example, 'Wealth(Title)' gives
            // 'Wealth' and 'Title', and inner spaces are kept.
            var regularExpression = new Regex(@"^([^\(]+)\(([^)]+)\)$");
            Match match = regularExpression.Match(text);
            if (match.Groups.Count > 2)
            {
                return new QualityVariableInfo
                       {
                           QualityName = match.Groups[1].Value,
                           VariableName = match.Groups[2].Value
                       };
            }

            return null;
        }
    }
}
