using Priderel.Core;
using Priderel.Core.Arbiters;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.Result.DifficultyMessages;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Formatters;
using Xunit;

namespace Skyless.Tests
{
    public class ChallengeTests
    {
        [Fact]
        public void TheOddsFollowTheLevelAgainstTheDifficultyAndTheRollDecidesTheOutcome()
        {
            var watchful = new Quality(1) { Name = "Watchful", Nature = Nature.Status, Category = Category.BasicAbility, AllowedOn = QualityAllowedOn.User };
            var challenge = new BranchQRequirement { AssociatedQuality = watchful, DifficultyLevel = 5 };
            var arbiter = new ChallengeArbiter();
            var expert = new User("Expert");
            expert.EnactQEffect(new BaseQEffect { AssociatedQuality = watchful, Level = 10 });
            var novice = new User("Novice");

            Assert.Equal(60, arbiter.GetTargetNumberForDifficultyAndQuality(watchful, expert, 10));
            Assert.Equal(100, arbiter.GetTargetNumberForDifficultyAndQuality(watchful, expert, 5));
            Assert.Equal(0, arbiter.GetTargetNumberForDifficultyAndQuality(watchful, novice, 5));

            var success = arbiter.JudgeChallenge(challenge, expert, false);
            Assert.IsType<DifficultyRollSuccessMessage>(success);
            Assert.Equal("You succeeded in a Watchful challenge! ", success.GetDifficultyResultText(watchful));

            var failure = arbiter.JudgeChallenge(challenge, novice, false);
            Assert.IsType<DifficultyRollFailureMessage>(failure);
            Assert.Equal("Watchful 0 failed in a challenge! ", failure.GetDifficultyResultText(watchful));
        }
    }
}
