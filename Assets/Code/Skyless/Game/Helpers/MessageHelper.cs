/*
 * Formats in-game day counts as calendar dates and prefixes messages with them.
 */
using System;

namespace Skyless.Assets.Code.Skyless.Game.Helpers
{
    public static class MessageHelper
    {
        /// <summary>
        /// Puts the date on its own line, at 75% size, above the message.
        /// </summary>
        public static string WithDate(this string message, int inGameDate)
        {
            return "<size=75%>" + GetInGameTime(inGameDate) + "</size>\n" + message;
        }

        public static string GetInGameTime(int days, bool shortDate = false)
        {
            var date = GameStartDate.AddDays(days);
            var suffix = "";
            // The suffix comes from the last digit, so 1, 21 and 31 get "st" and 22 gets "nd". The
            // teen override below turns 11, 12 and 13 into "th".
            if (date.Day % 10 == 1)
            {
                suffix = "st";
            }
            else if (date.Day % 10 == 2)
            {
                suffix = "nd";
            }
            else if (date.Day % 10 == 3)
            {
                suffix = "rd";
            }
            else
            {
                suffix = "th";
            }

            // If we're on the teens (11th, 12th, 13th), use th
            if (date.Day > 10 && date.Day < 20)
            {
                suffix = "th";
            }

            // The short form reads like "21st Mar" plus the year; the long form reads like "March
            // 21st," plus the year.
            return shortDate ? $"{date.Day}{suffix} {date:MMM} {date:yyyy}" : $"{date:MMMM} {date.Day}{suffix}, {date:yyyy}";
        }

        /// <summary>
        /// Day 0 maps to this date, and each day count is added to it.
        /// </summary>
        public static DateTime GameStartDate = new DateTime(1905, 3, 14);
    }
}
