using Priderel.Core.QAssocExtensions;
using Xunit;

namespace Skyless.Tests
{
    public class ExpressionTests
    {
        [Fact]
        public void EvaluateWorksOutArithmeticRoundedToTheNearestWhole()
        {
            Assert.Equal(11, QAssocExpressionParser.Evaluate("2 + 3 * (4 - 1)"));
            Assert.Equal(2, QAssocExpressionParser.Evaluate("2^3/4"));
            Assert.Equal(-4, QAssocExpressionParser.Evaluate("-7/2"));
            Assert.Equal(3, QAssocExpressionParser.Evaluate("10 % 7"));
        }
    }
}
