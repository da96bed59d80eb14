/*
 * Exercises the core character model in memory: gaining and losing qualities, caps and exact
 * settings, pyramid levels bought with change points, effects that apply only within their ranges,
 * and branch requirements. Each test makes a fresh character and its own Status qualities.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssocExtensions;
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

            // Losing 5 from 3 stops at 0, so the recorded change is only -3, and the character no
            // longer has the quality at all.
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
            // 4 plus 3 is cut to the cap of 5; a further gain made at the cap records a change of
            // 0.
            character.AcquireQuality(supplies, 3);
            Assert.Equal(5, character.GetUnmodifiedQualityLevel(supplies));
            Assert.Equal(0, character.AcquireQuality(supplies, 1).LevelChange);

            // Setting the level to exactly 2 replaces it, so it drops from 5 with no regard to the
            // old value.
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
            // 4 points pay 1 + 2 for levels 1 and 2 and leave 1 toward level 3.
            Assert.Equal(2, character.GetUnmodifiedQualityLevel(iron));
            Assert.Equal(1, character.GetQualityXP(iron));

            // Taking 2 of the 4 points leaves 2: 1 buys level 1, and 1 of the 2 that level 2
            // needs.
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

            // The effects apply in list order. Hull is 2, no more than 2, so the first adds 3 and
            // makes 5. Crew is 0, below the 1 the second needs, so it is skipped. The third reads
            // quality 4, Hull, as 5 and adds 5 × 2 to Crew, giving 10.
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
            // Keys must stand between 2 and 4 for the branch to open.
            branch.QualitiesRequired.Add(new BranchQRequirement { AssociatedQuality = keys, MinLevel = 2, MaxLevel = 4 });
            var character = new Character { AtEvent = atEvent };

            character.AcquireQuality(keys, 1);
            // Keys goes to 1, then 3, then 5; only the middle value lies inside the range.
            Assert.False(character.CanFollowBranch(branch).Success);

            character.AcquireQuality(keys, 2);
            Assert.True(character.CanFollowBranch(branch).Success);

            character.AcquireQuality(keys, 2);
            Assert.False(character.CanFollowBranch(branch).Success);
        }
    }
}
