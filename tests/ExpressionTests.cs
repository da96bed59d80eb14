/*
 * Checks the expression evaluator on its own and through a character, whose quality levels fill
 * [q:id] tokens and whose [d:n] tokens roll dice.
 */
using Priderel.Core;
using Priderel.Core.QAssocExtensions;
using Priderel.Interfaces.Enums;
using Xunit;

namespace Skyless.Tests
{
    public class ExpressionTests
    {
        [Fact]
        public void EvaluateWorksOutArithmeticRoundedToTheNearestWhole()
        {
            Assert.Equal(11, QAssocExpressionParser.Evaluate("2 + 3 * (4 - 1)"));
            // 2^3 is 8 and 8/4 is 2, so ^ is a power that binds ahead of division.
            Assert.Equal(2, QAssocExpressionParser.Evaluate("2^3/4"));
            // -7/2 is -3.5, which evaluates to -4.
            Assert.Equal(-4, QAssocExpressionParser.Evaluate("-7/2"));
            Assert.Equal(3, QAssocExpressionParser.Evaluate("10 % 7"));
        }

        [Fact]
        public void ExpressionsReadThePossessorsLevelsAndRollDice()
        {
            var hull = new Quality(4) { Name = "Hull", Nature = Nature.Status, AllowedOn = QualityAllowedOn.Character };
            var character = new Character();
            character.AcquireQuality(hull, 6);

            // Hull at level 6, doubled, is 12, so the expected 13 needs [d:1] to add exactly 1.
            Assert.Equal(13, character.TryGetExpressionResultForQualityPossessor("[q:4] * 2 + [d:1]"));
            Assert.Equal(0, character.TryGetExpressionResultForQualityPossessor("[qb:99]"));
            // An expression that ends in a dangling operator gives null rather than zero.
            Assert.Null(character.TryGetExpressionResultForQualityPossessor("[q:4] +"));
        }
    }
}
