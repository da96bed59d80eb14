/*
 * Builds the message for a change that may concern a relationship. A description supplied by the
 * quality comes first. Otherwise ForRelationship picks between pairing the quality with ObjectName
 * at RelationshipLevel, or describing LevelAfter alone.
 */
using Priderel.Core;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Presentation.Formatters.ResultTextFormatters
{
    public static class RelationshipQualityChangeText
    {
        public static string GetRelationshipQualityChangeText(this IQualityChangeMessage changeMessage, Quality quality)
        {
            var descriptionFromQuality = quality.GetDescriptionForChange(changeMessage);

            if (!string.IsNullOrEmpty(descriptionFromQuality))
            {
                return "[em]" + descriptionFromQuality + "[/em]";
            }

            if (changeMessage.ForRelationship)
            {
                return DescribeRelationship(quality, changeMessage.RelationshipLevel, changeMessage.ObjectName);
            }

            return DescribeNonRelationship(quality, changeMessage.LevelAfter);
        }


        private static string DescribeRelationship(Quality quality, int level, string objectName)
        {
            // The result has the form "Name Object (level text)". It uses RelationshipLevel, not
            // LevelAfter.
            return quality.Name + " " + objectName + " (" + quality.QualityLevelDescription(level) + ")";
        }

        private static string DescribeNonRelationship(Quality quality, int level)
        {
            return quality.Name + " (" + quality.QualityLevelDescription(level) + ")";
        }
    }
}
