/*
 * Exercises static text helpers: day counts turned into in-game dates, level-keyed descriptions in
 * a pipe-and-tilde format and in a JSON form, variable values stored inside description text,
 * string extensions, and parsing of a quality name followed by a variable in parentheses.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.ExtensionMethods;
using Priderel.Presentation.Formatters;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Xunit;

namespace Skyless.Tests
{
    public class HelperTests
    {
        [Fact]
        public void InGameTimeCountsDaysFromTheGameStartWithOrdinalSuffixes()
        {
            // Day 0 is the start date, and each later day number is added to it.
            Assert.Equal("March 14th, 1905", MessageHelper.GetInGameTime(0));
            Assert.Equal("March 21st, 1905", MessageHelper.GetInGameTime(7));
            // Passing true selects a short form with the day first and the month abbreviated.
            Assert.Equal("22nd Mar 1905", MessageHelper.GetInGameTime(8, true));
            Assert.Equal("April 13th, 1905", MessageHelper.GetInGameTime(30));
            // WithDate puts the date on its own line in a smaller size above the text.
            Assert.Equal("<size=75%>March 23rd, 1905</size>\nHello", "Hello".WithDate(9));
        }

        [Fact]
        public void LevelDescriptionsPickTheHighestStepAtOrBelowTheLevelInBothFormats()
        {
            const string oldFormat = "0|Penniless~5|Comfortable~10|Rich";
            // Level 7 falls between the steps at 5 and 10, so the step at 5 applies.
            Assert.Equal("Comfortable", QualityDescriptionHelper.GetQualityDescription<QualityDescription>(oldFormat, 7).Description);
            Assert.Equal("Rich", QualityDescriptionHelper.GetQualityDescription<QualityDescription>(oldFormat, 12).Description);

            var newFormat = QualityDescriptionHelper.ConvertOldFormatDescriptionStringToNewFormatString<QualityDescription>(oldFormat);
            // The conversion keeps the step order and uses each step's level as a JSON key.
            Assert.Equal("{\"0\":\"Penniless\",\"5\":\"Comfortable\",\"10\":\"Rich\"}", newFormat);
            Assert.Equal("Penniless", QualityDescriptionHelper.GetQualityDescription<QualityDescription>(newFormat, 4).Description);
            // No step lies at or below level 1, so the lookup gives null.
            Assert.Null(QualityDescriptionHelper.GetQualityDescription<QualityDescription>("5|Comfortable", 1));
        }

        [Fact]
        public void VariableValuesAreKeptPerVariableAndLevel()
        {
            var text = QualityDescriptionHelper.AddVariable(string.Empty, "Title");
            text = QualityDescriptionHelper.AddVariableValue(text, "Title", 3, "Captain");
            // A value added at level 3 still applies at level 4, and an unknown variable gives an
            // empty string.
            Assert.Equal("Captain", QualityDescriptionHelper.GetVariableValue(text, "Title", 4));
            Assert.Equal(string.Empty, QualityDescriptionHelper.GetVariableValue(text, "Rank", 4));
            text = QualityDescriptionHelper.RemoveVariable(text, "Title");
            Assert.Equal(string.Empty, QualityDescriptionHelper.GetVariableValue(text, "Title", 4));
        }

        [Fact]
        public void StringExtensionsFormatListsTokensAndPlurals()
        {
            Assert.Equal("a, b", new List<string> { "a", "b" }.AsCommaSeparatedList());
            Assert.Equal(string.Empty, Enumerable.Empty<string>().AsCommaSeparatedList());
            Assert.Equal("Hail Ada!", "Hail {name}!".ReplaceTokens(new Dictionary<string, string> { { "name", "Ada" } }));
            // A count of zero is not one, so it gets the plural.
            Assert.Equal("crates", "crate".PluralizeIfCountNotOne(0));
            Assert.Equal("crate", "crate".PluralizeIfCountNotOne(1));
            // Text with only whitespace counts as empty and gives the fallback.
            Assert.Equal("none", "  ".Coalesce("none"));
        }

        [Fact]
        public void QualityVariableInfoSplitsQualityAndVariable()
        {
            var info = QualityVariableInfo.Parse("Reputation(Title)");
            Assert.Equal("Reputation", info.QualityName);
            Assert.Equal("Title", info.VariableName);
            // A name without parentheses makes Parse return null.
            Assert.Null(QualityVariableInfo.Parse("Reputation"));
        }
    }
}
