/*
 * Turns a signed Fate change into a message. A positive value reports a gain; zero or a negative
 * value reports spending the negated amount.
 */
namespace Priderel.Presentation.Formatters.ResultTextFormatters
{
    public static class FateChangeResultText
    {
        public static string GetFateChangeResultText(this int changeAmount)
        {
            if (changeAmount > 0)
            {
                return "You have gained " + changeAmount + " Fate!";
            }

            return "You have spent " + -changeAmount + " Fate... And thank you! It's folk like you who keep the game running.";
        }
    }
}
