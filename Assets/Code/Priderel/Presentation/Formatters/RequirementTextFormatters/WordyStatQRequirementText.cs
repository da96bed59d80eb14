/*
 * Describes a requirement on a quality whose levels carry text descriptions. It lists each
 * description whose start level falls in the required range and marks the one matching the
 * character's current level. DescribeMax and DescribeMin both reduce to DesribeMinAndMax.
 * DescribeMax uses 0 as the lower bound. DescribeMin uses the highest description start as the
 * upper bound. The output uses [q-name], [list] and [listitem] tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Priderel.Core;
using Priderel.Core.ExtensionMethods;
using Priderel.Presentation.ExtensionMethods;

namespace Priderel.Presentation.Formatters.RequirementTextFormatters
{
    public static class WordyStatQRequirementText
    {
        public static string DesribeMinAndMax(Quality quality, int min, int max, int currentLevel)
        {
            var levelDescriptions = GetLevelDescriptionsForRange(quality.GetLevelDescriptions(), min, max);
            var sb = new StringBuilder();
            
            // No description falls in range, so the text only names the quality. A max of 0 is
            // read as a requirement to lack it.
            if (levelDescriptions.Count() == 0)
            {
                sb.Append(max == 0 ? "Unlocked when you do not have " : "Unlocked when you have ");
                sb.Append("[q-name]");
                // The quality name has its trailing colon removed here so the text after it reads
                // on.
                sb.Append(QualityNameExtensions.RemoveTrailingColon(quality));
                sb.Append("[/q-name]");
                return sb.ToString();
            }

            sb.Append("Unlocked when ");
            sb.Append("[q-name]");
            sb.Append(QualityNameExtensions.RemoveTrailingColon(quality));
            sb.Append("[/q-name]");

            // The current level is matched by its description text, not by number. Any listed
            // level whose text equals the current one is tagged [listitem-current].
            var descriptionForCurrentLevel = quality.GetDescriptionForLevel(currentLevel);
            sb.Append(" is:");
            sb.Append("[list]");

            foreach (var level in levelDescriptions)
            {
                sb.Append(level.Description == descriptionForCurrentLevel ? "[listitem-current]" : "[listitem]");
                sb.Append(level.Description);
                sb.Append("[/listitem]");
            }
            
            sb.Append("[/list]");
            return sb.ToString();
        }

        public static string DescribeMax(Quality quality, int max, int currentLevel)
        {
            return DesribeMinAndMax(quality, 0, max, currentLevel);
        }

        public static string DescribeMin(Quality quality, int min, int currentLevel)
        {
            var levelDescriptions = quality.GetLevelDescriptions().OrderBy(x => x.DescriptionStartsAt).ToArray();
            // With no level descriptions, the range collapses to the single level min. For
            // example, min 3 gives the range 3..3 and so the short fallback text.
            var max = min;
            if (levelDescriptions.Any())
            {
                // The highest start is the upper bound, so every description starting at or above
                // min is listed. For example, starts 1, 5 and 10 with min 4 list 5 and 10.
                max = levelDescriptions.Last().DescriptionStartsAt;
            }

            return DesribeMinAndMax(quality, min, max, currentLevel);
        }

        /// <summary>
        /// Both bounds are inclusive, and the result is sorted by ascending start level for display
        /// order.
        /// </summary>
        private static QualityLevelDescription[] GetLevelDescriptionsForRange(IEnumerable<QualityLevelDescription> levelDescriptions, int startsAt, int endsAt)
        {
            return levelDescriptions.Where
            (y => y.DescriptionStartsAt >= startsAt && y.DescriptionStartsAt <= endsAt).OrderBy(x => x.DescriptionStartsAt).ToArray();
        }
    }
}
