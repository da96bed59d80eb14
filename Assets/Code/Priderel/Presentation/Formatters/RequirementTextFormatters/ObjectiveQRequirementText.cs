/*
 * Builds marked-up requirement text for an objective that depends on a quality's level. It names
 * the quest quality and lists the level descriptions that fall in the required range. DescribeMax
 * and DescribeMin both pass their work to DesribeMinAndMax. DescribeMax fixes the lower bound at
 * 0, and DescribeMin stretches the upper bound to the highest level that has a description.
 * DesribeMinAndMax keeps the descriptions whose start level lies in [min, max], sorts them by
 * start level, and tags the one that matches the current level with a distinct list-item tag.
 */
using System;
using System.Linq;
using System.Text;

using Priderel.Core;
using Priderel.Core.ExtensionMethods;
using Priderel.Presentation.ExtensionMethods;


namespace Priderel.Presentation.Formatters.RequirementTextFormatters
{
    public static class ObjectiveQRequirementText
    {
        public static string DesribeMinAndMax(Quality quality, Quality questQuality, int min, int max, int currentLevel)
        {
            var levelDescriptions =
                GetLevelDescriptionsForRange(
                    quality.GetLevelDescriptions(),
                    min,
                    max);

            var sb = new StringBuilder();
            int count = levelDescriptions.Count();

            // With no descriptions in range, only the quality name is written, and the wording
            // depends on max: a max of 0 reads as the requirement being not to have the quality at
            // all.
            switch (count)
            {
                case 0:
                    sb.Append((max == 0) ? "Unlocked without " : "Unlocked with ");
                    sb.Append("[q-name]");
                    sb.Append(questQuality.RemoveTrailingColon());
                    sb.Append("[/q-name]");
                    break;
                default:
                    sb.Append("Unlocked with ");
                    sb.Append("[q-name]");
                    sb.Append(questQuality.RemoveTrailingColon());
                    sb.Append("[/q-name]");

                    string currentLevelDescription = quality.GetDescriptionForLevel(currentLevel);
                    sb.Append(":");
                    sb.Append("[list]");
                    foreach (var levelDescription in levelDescriptions)
                    {
                        // The current entry is found by comparing description text, not level
                        // numbers, so every in-range entry whose text equals the current level's
                        // description gets the current tag.
                        sb.Append(levelDescription.Description ==
                                  currentLevelDescription
                            ? "[listitem-current]"
                            : "[listitem]");
                        sb.Append(levelDescription.Description.RemoveQuestTokens());
                        sb.Append("[/listitem]");
                    }
                    sb.Append("[/list]");
                    break;
            }

            return sb.ToString();

        }

        public static string DescribeMax(Quality quality, Quality questQuality, int max, int currentLevel)
        {
            return DesribeMinAndMax(quality, questQuality, 0, max, currentLevel);
        }

        public static string DescribeMin(Quality quality, Quality questQuality, int min, int currentLevel)
        {
            var levels = quality.GetLevelDescriptions().OrderBy(x => x.DescriptionStartsAt).ToArray();
            var max = min;
            if (levels.Any())
            {
                max = levels.Last().DescriptionStartsAt;
            }

            return DesribeMinAndMax(quality, questQuality, min, max, currentLevel);
        }
        
         static string RemoveQuestTokens(this string text)
        {
            return text.Replace("[complete]", string.Empty);
        }

        static QualityLevelDescription[] GetLevelDescriptionsForRange(System.Collections.Generic.IEnumerable<QualityLevelDescription> levelDescriptions, int startsAt, int endsAt)
        {
            // Keeps descriptions whose start level is between startsAt and endsAt inclusive; for
            // example, starts 0, 3 and 6 with a range of 2 to 6 keep 3 and 6.
            return levelDescriptions.Where(y => y.DescriptionStartsAt >= startsAt && !(y.DescriptionStartsAt > endsAt)).OrderBy(x => x.DescriptionStartsAt).ToArray();
        }
    }

}
