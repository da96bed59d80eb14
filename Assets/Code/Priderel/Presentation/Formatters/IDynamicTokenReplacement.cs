/*
 * Fills text from a Character: it replaces variable-name tokens, reads a quality's level,
 * variable, date or days left for a token identifier, collects quality values for an event
 * description, adds ordinals to numbers and turns timer values into date strings.
 */
using System.Collections.Generic;
using Priderel.Core;

namespace Priderel.Presentation.Formatters
{
    public interface IDynamicTokenReplacement
    {
        string ReplaceDynamicVariableNameTokens(string textToReplaceTokensIn, Character character);
        string AddOrdinal(int num);
        string GetDaysLeftForToken(Character character, string identifier);
        string GetdateFromTimerValue(int timer);
        string GetQualityDateForToken(Character character, string identifier);
        string GetQualityVariableForToken(Character character, string identifier);
        string GetQualityLevelForToken(Character character, string identifier);
        Dictionary<string, string> FetchQualityValues(Character character, string eventDescription);
    }
}
