using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.Arbiters;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Enums;
using Skyless.Assets.Code.Skyless.Game.Formatters;
using Priderel.Interfaces.Enums;
using Xunit;

namespace Skyless.Tests
{
    public class CharacterTests
    {
        private static Quality Status(int id, string name)
        {
            return new Quality(id) { Name = name, Nature = Nature.Status, Category = Category.BasicAbility, AllowedOn = QualityAllowedOn.Character };
        }

        [Fact]
        public void ACharacterAcquiresAQualityAndLosesItWithoutGoingBelowZero()
        {
            var character = new Character();
            var watchful = Status(1, "Watchful");

            var gained = character.AcquireQuality(watchful, 3);
            Assert.Equal(0, gained.LevelBefore);
            Assert.Equal(3, gained.LevelAfter);
            Assert.True(character.HasQualityAtAll(watchful));
            Assert.Equal(3, character.GetEffectiveQualityLevel(watchful));

            var lost = character.AcquireQuality(watchful, -5);
            Assert.Equal(-3, lost.LevelChange);
            Assert.False(character.HasQualityAtAll(watchful));
            Assert.Equal(0, character.GetEffectiveQualityLevel(watchful));
        }

        [Fact]
        public void EffectsKeepWithinTheCapAndSetToExactlyIgnoresThePreviousLevel()
        {
            var character = new Character();
            var supplies = Status(2, "Supplies");
            supplies.Cap = 5;

            character.AcquireQuality(supplies, 4);
            character.AcquireQuality(supplies, 3);
            Assert.Equal(5, character.GetUnmodifiedQualityLevel(supplies));
            Assert.Equal(0, character.AcquireQuality(supplies, 1).LevelChange);

            var set = character.AcquireQualityAtExplicitLevel(supplies, 2);
            Assert.True(set.IsSetToExactly);
            Assert.Equal(2, character.GetUnmodifiedQualityLevel(supplies));
        }

        [Fact]
        public void PyramidQualitiesClimbOneLevelPerLevelsWorthOfChangePoints()
        {
            var character = new Character();
            var iron = Status(3, "Iron");
            iron.UsePyramidNumbers = true;

            // level 1 costs 1 point, level 2 costs 2, level 3 costs 3
            character.AcquireQuality(iron, 4);
            Assert.Equal(2, character.GetUnmodifiedQualityLevel(iron));
            Assert.Equal(1, character.GetQualityXP(iron));

            character.AcquireQuality(iron, -2);
            Assert.Equal(1, character.GetUnmodifiedQualityLevel(iron));
            Assert.Equal(1, character.GetQualityXP(iron));
        }

        [Fact]
        public void EventEffectsAreEnactedOnlyWithinTheirRanges()
        {
            var character = new Character();
            var hull = Status(4, "Hull");
            var crew = Status(5, "Crew");
            character.AcquireQuality(hull, 2);
            var effects = new List<EventQEffect>
            {
                new EventQEffect { Id = 1, AssociatedQuality = hull, Level = 3, OnlyIfNoMoreThan = 2 },
                new EventQEffect { Id = 2, AssociatedQuality = crew, Level = 4, OnlyIfAtLeast = 1 },
                new EventQEffect { Id = 3, AssociatedQuality = crew, ChangeByAdvanced = "[q:4]*2" }
            };

            var result = effects.EnactQualityEffects(character);

            Assert.True(result.Success);
            Assert.Equal(5, character.GetUnmodifiedQualityLevel(hull));
            Assert.Equal(10, character.GetUnmodifiedQualityLevel(crew));
        }

        [Fact]
        public void ABranchOpensOnlyToACharacterMeetingItsRequirements()
        {
            var keys = Status(6, "Keys");
            var atEvent = new Event(10);
            var branch = new Branch { Id = 11, ParentEvent = atEvent };
            branch.QualitiesRequired.Add(new BranchQRequirement { AssociatedQuality = keys, MinLevel = 2, MaxLevel = 4 });
            var character = new Character { AtEvent = atEvent };

            character.AcquireQuality(keys, 1);
            Assert.False(character.CanFollowBranch(branch).Success);

            character.AcquireQuality(keys, 2);
            Assert.True(character.CanFollowBranch(branch).Success);

            character.AcquireQuality(keys, 2);
            Assert.False(character.CanFollowBranch(branch).Success);
        }

        [Fact]
        public void ASecondChanceTurnsAFailedChallengeAroundAtItsCost()
        {
            var secondChance = Status(2, "Hastily Scrawled Watchful Reminder");
            var watchful = Status(1, "Watchful");
            watchful.SecondChanceQuality = secondChance;
            var character = new Character();
            character.AcquireQuality(secondChance, 2);
            var result = new CoreResultInfo(false);
            result.AddMessage(new ChallengeArbiter().JudgeChallenge(new BranchQRequirement { AssociatedQuality = watchful, DifficultyLevel = 3 }, character, false));

            Assert.True(character.TryForSecondChanceOnResult(result, 1, new[] { watchful }, 1));

            Assert.Equal(1, character.GetUnmodifiedQualityLevel(secondChance));
            var spent = result.GetMessages().OfType<ISecondChanceResultMessage>().Single();
            Assert.False(spent.Succeeded);
            Assert.Equal(watchful.Id, spent.ChallengedQId);
        }

        [Fact]
        public void TheStoryFormatterDescribesEachKindOfQualityChange()
        {
            var formatter = new SkylessStoryFormatter(null, null, null);
            var watchful = new Quality(1) { Name = "Watchful", Nature = Nature.Status, Category = Category.BasicAbility, AllowedOn = QualityAllowedOn.Character, Cap = 5 };
            var character = new Character();

            Assert.Equal("You now have 3 x Watchful", formatter.DescribeQualityChange(character.AcquireQuality(watchful, 3), watchful));
            Assert.Equal("You've gained 2 x Watchful (new total 5).", formatter.DescribeQualityChange(character.AcquireQuality(watchful, 2), watchful));
            Assert.Equal("Watchful has not increased: this quality cannot currently increase past  5.", formatter.DescribeQualityChange(character.AcquireQuality(watchful, 1), watchful));
            Assert.Equal("An occurrence! Your 'Watchful' Quality is now 2!", formatter.DescribeQualityChange(character.AcquireQualityAtExplicitLevel(watchful, 2), watchful));
        }

        [Fact]
        public void TheStoryFormatterDescribesAChallengesOdds()
        {
            var formatter = new SkylessStoryFormatter(null, null, null);
            var watchful = new Quality(1) { Name = "Watchful", Nature = Nature.Status, Category = Category.BasicAbility, AllowedOn = QualityAllowedOn.Character };
            var character = new Character();
            character.AcquireQuality(watchful, 2);
            var challenge = new BranchQRequirement { AssociatedQuality = watchful, DifficultyLevel = 4 };

            var odds = formatter.GetChallengeNumber(challenge, character);
            var description = formatter.GetChallengLevelAndDescription(challenge, character, odds);

            Assert.Equal(30, odds);
            Assert.Equal(ChallengeGroup.hard, description.Key);
            Assert.Equal("A high-risk challenge", description.Value);
        }
    }
}
