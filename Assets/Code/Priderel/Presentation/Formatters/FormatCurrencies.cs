/*
 * Formats an amount held in pence as text, either as a long form naming Echoes and pence or as a
 * short two-decimal figure.
 */
using Priderel.Core;
using System;

namespace Priderel.Presentation.Formatters
{
    public static class FormatCurrencies
    {

        /// <summary>
        /// Converts the total number of pennies to a string showing Echoes and pence
        /// </summary>
        public static string LongFormatAsEchoes(int dosh, Quality currencyQuality)
        {

            string returnString = string.Empty; ;

            // Below 100 only pence are shown, with 'penny' for exactly 1; 0 gives '0 pence'.
            if (dosh < 100)
            {
                if (dosh == 1)
                {
                    returnString = dosh + " penny";
                }
                else
                {
                    returnString = dosh + " pence";
                }

            }
            else
            {
                // Splits the amount into whole Echoes and leftover pence. For example, 250 gives
                // '2 Echoes, 50 pence' and 101 gives '1 Echo, 1 pence', because the remainder
                // always uses 'pence'.
                var pounds = dosh / 100;
                var pennies = dosh - pounds * 100;

                if (pounds == 1)
                {
                    returnString = "1 Echo";
                }
                else if (pounds > 1)
                {
                    returnString = pounds + " Echoes";
                }

                if (pennies > 0)
                {
                    returnString = returnString + ", " + pennies + " pence";
                }
            }

            return returnString;
        }

        // Shorten to x.xx mode.
        public static string ShortFormatAsDouble(this int dosh)
        {
            // Divides by 100 and keeps two decimals, so 1234 gives '12.34'. The decimal separator
            // follows the current culture.
            double pounds = Math.Round((double)dosh / 100d, 2);
            return String.Format("{0:0.00}", pounds);
        }
    }
}
