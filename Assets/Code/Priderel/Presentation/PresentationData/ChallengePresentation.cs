/*
 * Turns one quality requirement into display data for a challenge check. The quality's name,
 * image, nature and category are copied, and the formatter computes a target number, type,
 * difficulty level and description for the given character. Second-chance details are filled in
 * only when the formatter reports one is available, using a cost supplied by the caller.
 */
using System;
using Priderel.Core;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.Enums;
using Priderel.Interfaces.Enums;

namespace Priderel.Presentation.PresentationData
{
    public class ChallengePresentation : EntityPresentation
    {
        public ChallengePresentation(BaseQRequirement baseQRequirement, Character character, IStoryFormatter formatter, int secondChanceCost) : base(baseQRequirement)
        {
            Name = baseQRequirement.AssociatedQuality.Name;
            ImageName = baseQRequirement.AssociatedQuality.Image;
            // Computed first because the level-and-description lookup below takes the target
            // number as an input.
            TargetNumber = formatter.GetChallengeNumber(baseQRequirement, character);
            Type = formatter.GetChallengeType(baseQRequirement);
            Nature = baseQRequirement.AssociatedQuality.Nature;
            Category = baseQRequirement.AssociatedQuality.Category;

            var challengeLevelAndDescription = formatter.GetChallengLevelAndDescription(baseQRequirement, character, TargetNumber);
            ChallengeLevel = challengeLevelAndDescription.Key;
            Description = challengeLevelAndDescription.Value;

            SecondChanceAvailable = formatter.ChallengeSecondChancesAvailable(baseQRequirement, character);

            // Without a second chance, SecondChanceId stays 0, CanAffordSecondChance stays false
            // and SecondChanceDescription stays null; when set, SecondChanceId is the quality's
            // Id, not the requirement's.
            if (SecondChanceAvailable)
            {
                SecondChanceId = baseQRequirement.AssociatedQuality.Id;
                CanAffordSecondChance = formatter.CanAffordSecondChance(baseQRequirement.AssociatedQuality.SecondChanceQuality, character, secondChanceCost);

                SecondChanceDescription = formatter.GetSecondChanceDescription(baseQRequirement, character, secondChanceCost);
            }
        }

        public string Name { get; set; }

        public string ImageName { get; set; }

        public ChallengeGroup ChallengeLevel { get; set; }

        public int TargetNumber { get; set; }

        public string Description { get; set; }

        public Category Category { get; set; }

        public Nature Nature { get; set; }

        public ChallengeType Type { get; set; }

        public bool SecondChanceAvailable { get; set; }

        public bool CanAffordSecondChance { get; set; }

        public int SecondChanceId { get; set; }

        public string SecondChanceDescription { get; set; }
    }
}
