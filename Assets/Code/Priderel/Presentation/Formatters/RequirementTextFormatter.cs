/*
 * Builds the sentence shown for a quality requirement. RequirementTextFor first checks whether the
 * possessor meets the requirement and prefers a matching custom message. Otherwise it passes the
 * quality, its bounds and the caller's current level to a Locked or Unlocked formatter class, with
 * WordyStatQRequirementText used in both states. The formatter is picked by quality kind in a
 * fixed order: relationship-capable, then Nature Thing, then categories that display a level, then
 * everything else.
 */
using Priderel.Core.QAssoc;
using Priderel.Interfaces.Enums;
using Priderel.Core;
using Priderel.Core.ExtensionMethods.EnumExtensionMethods;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Presentation.Formatters.RequirementTextFormatters;

namespace Priderel.Presentation.Formatters
{
    public static class RequirementTextFormatter
    {
        /// <summary>
        /// This outputs a full sentence describing a requirement and its current unlocked status.
        /// </summary>
        public static string RequirementTextFor(this BaseQRequirement qRequirement, int currentLevel, IPossessesQualities ipq, bool isCost)
        {
            var quality = qRequirement.AssociatedQuality;
            // Both bounds are nullable and depend on the possessor. Which of them is set decides
            // the Describe method called below.
            var minV = qRequirement.GetMinLevelForQualityPossessor(ipq);
            var maxV = qRequirement.GetMaxLevelForQualityPossessor(ipq);

            // Within each kind, both bounds go to DesribeMinAndMax, only a max to DescribeMax and
            // only a min to DescribeMin. A requirement with neither bound throws
            // ArgumentNullException.
            if (qRequirement.SatifiesRequirements(ipq))
            {
                string customRequirementMessage = qRequirement.CustomRequirementMessage(true);
                // Only a null message falls through, so an empty custom message is returned as an
                // empty sentence.
                if (customRequirementMessage != null) return customRequirementMessage;
                // This is tested before Nature, so a relationship-capable Thing gets relationship
                // wording.
                if (quality.RelationshipCapable)
                {
                    if (maxV != null && minV != null) return UnlockedRelationshipQRequirementText.DesribeMinAndMax(quality, minV.Value, maxV.Value, currentLevel);
                    if (maxV != null) return UnlockedRelationshipQRequirementText.DescribeMax(quality, maxV.Value, currentLevel);
                    if (minV != null) return UnlockedRelationshipQRequirementText.DescribeMin(quality, minV.Value, currentLevel);
                    throw new System.ArgumentNullException();
                }
                if (quality.Nature == Nature.Thing)
                {
                    if (maxV != null && minV != null) return UnlockedThingQRequirementText.DesribeMinAndMax(quality, minV.Value, maxV.Value, currentLevel);
                    if (maxV != null) return UnlockedThingQRequirementText.DescribeMax(quality, maxV.Value, currentLevel);
                    // isCost reaches only the Thing and numeric-stat DescribeMin methods.
                    if (minV != null) return UnlockedThingQRequirementText.DescribeMin(quality, minV.Value, currentLevel, isCost);
                    throw new System.ArgumentNullException();
                }
                if (quality.Category.ShouldDisplayLevel())
                {
                    if (maxV != null && minV != null) return UnlockedNumStatQRequirementText.DesribeMinAndMax(quality, minV.Value, maxV.Value, currentLevel);
                    if (maxV != null) return UnlockedNumStatQRequirementText.DescribeMax(quality, maxV.Value, currentLevel);
                    if (minV != null) return UnlockedNumStatQRequirementText.DescribeMin(quality, minV.Value, currentLevel, isCost);
                    throw new System.ArgumentNullException();
                }
                if (maxV != null && minV != null) return WordyStatQRequirementText.DesribeMinAndMax(quality, minV.Value, maxV.Value, currentLevel);
                if (maxV != null) return WordyStatQRequirementText.DescribeMax(quality, maxV.Value, currentLevel);
                if (minV != null) return WordyStatQRequirementText.DescribeMin(quality, minV.Value, currentLevel);
                throw new System.ArgumentNullException();
            }
            else
            {
                // Mirrors the met branch above, using the Locked formatters.
                string customRequirementMessage = qRequirement.CustomRequirementMessage(false);
                if (customRequirementMessage != null) return customRequirementMessage;
                if (quality.RelationshipCapable)
                {
                    if (maxV != null && minV != null) return LockedRelationshipQRequirementText.DesribeMinAndMax(quality, minV.Value, maxV.Value, currentLevel);
                    if (maxV != null) return LockedRelationshipQRequirementText.DescribeMax(quality, maxV.Value, currentLevel);
                    if (minV != null) return LockedRelationshipQRequirementText.DescribeMin(quality, minV.Value, currentLevel);
                    throw new System.ArgumentNullException();
                }
                if (quality.Nature == Nature.Thing)
                {
                    if (maxV != null && minV != null) return LockedThingQRequirementText.DesribeMinAndMax(quality, minV.Value, maxV.Value, currentLevel);
                    if (maxV != null) return LockedThingQRequirementText.DescribeMax(quality, maxV.Value, currentLevel);
                    if (minV != null) return LockedThingQRequirementText.DescribeMin(quality, minV.Value, currentLevel, isCost);
                    throw new System.ArgumentNullException();
                }
                if (quality.Category.ShouldDisplayLevel())
                {
                    if (maxV != null && minV != null) return LockedNumStatQRequirementText.DesribeMinAndMax(quality, minV.Value, maxV.Value, currentLevel);
                    if (maxV != null) return LockedNumStatQRequirementText.DescribeMax(quality, maxV.Value, currentLevel);
                    if (minV != null) return LockedNumStatQRequirementText.DescribeMin(quality, minV.Value, currentLevel, isCost);
                    throw new System.ArgumentNullException();
                }
                if (maxV != null && minV != null) return WordyStatQRequirementText.DesribeMinAndMax(quality, minV.Value, maxV.Value, currentLevel);
                if (maxV != null) return WordyStatQRequirementText.DescribeMax(quality, maxV.Value, currentLevel);
                if (minV != null) return WordyStatQRequirementText.DescribeMin(quality, minV.Value, currentLevel);
                throw new System.ArgumentNullException();
            }
        }

        /// <summary>
        /// Returns ' (you)' for direction AsObject and ' (them)' for AsSubject. It returns an empty
        /// string if the quality is not relationship-capable, the requirement carries no direction,
        /// or the direction is any other value.
        /// </summary>
        private static string GetRequirementObjectText(IQAssoc qRequirement)
        {
            var objectText = string.Empty;
            if (qRequirement.AssociatedQuality.RelationshipCapable)
            {
                var fieldQRequirement = qRequirement as IQRequirementWithRelationshipDirection;
                if (fieldQRequirement != null)
                {
                    switch (fieldQRequirement.Direction)
                    {
                        case RelationshipDirection.AsObject:
                            objectText = " (you)";
                            break;
                        case RelationshipDirection.AsSubject:
                            objectText = " (them)";
                            break;
                    }
                }
            }

            return objectText;
        }

        /// <summary>
        /// Returns null if the requirement does not implement IQRequirementWithCustomMessages.
        /// Otherwise it returns the unlocked or locked message, which may itself be null.
        /// </summary>
        private static string CustomRequirementMessage(this IQAssoc qRequirement, bool unlocked)
        {
            var customMessageQ = qRequirement as IQRequirementWithCustomMessages;
            if (customMessageQ == null)
                return null;

            return unlocked ? customMessageQ.CustomUnlockedMessage : customMessageQ.CustomLockedMessage;
        }
    }
}
