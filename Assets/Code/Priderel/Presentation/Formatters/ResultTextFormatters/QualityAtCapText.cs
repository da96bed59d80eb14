/*
 * Explains why a quality's level did not move, choosing the sentence by the change message's
 * ForceCapped value.
 */
using System;
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Presentation.Formatters.ResultTextFormatters
{
    public static class QualityAtCapText
    {
        public static string GetQualityAtCapText(this IQualityChangeMessage changeMessage, Quality quality)
        {
            switch (changeMessage.ForceCapped)
            {
                    // The two forced cases compare LevelAfter against Cap. The False case reports
                    // LevelAfter itself as the current ceiling.
                    case ForceCapped.TrueBecauseTooHigh:
                    return quality.Name + " has not changed from " + changeMessage.LevelAfter + " because it's higher than " + changeMessage.Cap +".";
                    case ForceCapped.TrueBecauseTooLow:
                    return quality.Name + " has not changed from " + changeMessage.LevelAfter + " because it's lower than " + changeMessage.Cap +".";
                    case ForceCapped.False:
                    return quality.Name + " has not increased: this quality cannot currently increase past  " + changeMessage.LevelAfter + ".";
                // Any other ForceCapped value throws ArgumentOutOfRangeException rather than
                // returning text.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
