/*
 * Builds qualities, characters and challenges in memory, with no content or engine. It checks the
 * arbiter's odds and outcome messages, a second chance spent on a failed challenge, and the
 * formatter's wording of the odds.
 */
using System.Linq;
using Priderel.Core;
using Priderel.Core.Arbiters;
using Priderel.Core.QAssoc;
using Priderel.Core.Result;
using Priderel.Core.Result.DifficultyMessages;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Formatters;
using Skyless.Assets.Code.Skyless.Game.Formatters;
using Xunit;

namespace Skyless.Tests
{
    public class ChallengeTests
    {
        /// <summary>
        /// A Status basic ability allowed on the character, which is the kind of quality these
        /// challenges test.
        /// </summary>
        private static Quality Status(int id, string name)
        {
            return new Quality(id) { Name = name, Nature = Nature.Status, Category = Category.BasicAbility, AllowedOn = QualityAllowedOn.Character };
        }

        [Fact]
        public void TheOddsFollowTheLevelAgainstTheDifficultyAndTheRollDecidesTheOutcome()
        {
            var watchful = Status(1, "Watchful");
            var challenge = new BranchQRequirement { AssociatedQuality = watchful, DifficultyLevel = 5 };
            var arbiter = new ChallengeArbiter();
            var expert = new Character();
            expert.AcquireQuality(watchful, 10);
            var novice = new Character();

            // The odds are percentages: level 10 against difficulty 10 gives 60, against
            // difficulty 5 gives 100, and a character without the quality gets 0 at difficulty 5.
            Assert.Equal(60, arbiter.GetTargetNumberForDifficultyAndQuality(watchful, expert, 10));
            Assert.Equal(100, arbiter.GetTargetNumberForDifficultyAndQuality(watchful, expert, 5));
            Assert.Equal(0, arbiter.GetTargetNumberForDifficultyAndQuality(watchful, novice, 5));

            // With odds of 100 for the expert and 0 for the novice, the outcome does not turn on
            // the roll, so the message type can be asserted.
            var success = arbiter.JudgeChallenge(challenge, expert, false);
            Assert.IsType<DifficultyRollSuccessMessage>(success);
            Assert.Equal("You succeeded in a Watchful challenge! ", success.GetDifficultyResultText(watchful));

            var failure = arbiter.JudgeChallenge(challenge, novice, false);
            Assert.IsType<DifficultyRollFailureMessage>(failure);
            // The failure text names the quality together with the character's level in it, here
            // 0.
            Assert.Equal("Watchful 0 failed in a challenge! ", failure.GetDifficultyResultText(watchful));
        }

        [Fact]
        public void ASecondChanceTurnsAFailedChallengeAroundAtItsCost()
        {
            var secondChance = Status(2, "Hastily Scrawled Watchful Reminder");
            var watchful = Status(1, "Watchful");
            watchful.SecondChanceQuality = secondChance;
            var character = new Character();
            // Two of the second-chance quality to spend; the character has no Watchful, so the
            // challenge at difficulty 3 judged next is expected to fail.
            character.AcquireQuality(secondChance, 2);
            var result = new CoreResultInfo(false);
            result.AddMessage(new ChallengeArbiter().JudgeChallenge(new BranchQRequirement { AssociatedQuality = watchful, DifficultyLevel = 3 }, character, false));

            // Spending takes one of the two, leaving 1; the message it adds names Watchful and
            // reports no success.
            Assert.True(character.TryForSecondChanceOnResult(result, 1, new[] { watchful }, 1));

            Assert.Equal(1, character.GetUnmodifiedQualityLevel(secondChance));
            var spent = result.GetMessages().OfType<ISecondChanceResultMessage>().Single();
            Assert.False(spent.Succeeded);
            Assert.Equal(watchful.Id, spent.ChallengedQId);
        }

        [Fact]
        public void TheStoryFormatterDescribesTheOddsOfAChallenge()
        {
            // The formatter's three dependencies are passed as null; the odds and their wording
            // are worked out here without them.
            var formatter = new SkylessStoryFormatter(null, null, null);
            var watchful = new Quality(1) { Name = "Watchful", Nature = Nature.Status, Category = Category.BasicAbility, AllowedOn = QualityAllowedOn.Character };
            var character = new Character();
            character.AcquireQuality(watchful, 2);
            var challenge = new BranchQRequirement { AssociatedQuality = watchful, DifficultyLevel = 4 };

            var odds = formatter.GetChallengeNumber(challenge, character);
            var description = formatter.GetChallengLevelAndDescription(challenge, character, odds);

            // Level 2 against difficulty 4 gives odds of 30, which falls in the hard group and is
            // worded as a high-risk challenge.
            Assert.Equal(30, odds);
            Assert.Equal(ChallengeGroup.hard, description.Key);
            Assert.Equal("A high-risk challenge", description.Value);
        }
    }
}
