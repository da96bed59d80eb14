/*
 * Checks the player-facing text built for a branch requirement and for each kind of quality
 * change, comparing whole strings including their markup tags.
 */
using Priderel.Core;
using Priderel.Core.QAssoc;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Formatters;
using Skyless.Assets.Code.Skyless.Game.Formatters;
using Xunit;

namespace Skyless.Tests
{
    public class FormatterTests
    {
        [Fact]
        public void RequirementTextTellsWhatIsNeededAndWhatUnlockedIt()
        {
            var jade = new Quality(20) { Name = "Jade Fragment", Nature = Nature.Thing, Category = Category.Curiosity, AllowedOn = QualityAllowedOn.Character };
            var requirement = new BranchQRequirement { AssociatedQuality = jade, MinLevel = 3 };
            var character = new Character();
            character.AcquireQuality(jade, 1);

            // The quality name is pluralized for the needed count of 3, and the current level of 1
            // appears in the emphasis.
            Assert.Equal("You need 3 [q-name]Jade Fragments[/q-name] [em](you have 1)[/em]", requirement.RequirementTextFor(1, character, false));

            character.AcquireQuality(jade, 4);
            // Acquiring 4 more raises the level from 1 to 5, and the text switches to the unlocked
            // form that still reports the 3 needed.
            Assert.Equal("You unlocked this with 5 [q-name]Jade Fragments[/q-name] [em](you needed 3)[/em]", requirement.RequirementTextFor(5, character, false));

            requirement.CustomUnlockedMessage = "The jade glitters.";
            // A custom unlocked message replaces the whole generated text.
            Assert.Equal("The jade glitters.", requirement.RequirementTextFor(5, character, false));
        }

        [Fact]
        public void TheStoryFormatterDescribesEachKindOfQualityChange()
        {
            // The null constructor arguments are not used when these quality changes are
            // described.
            var formatter = new SkylessStoryFormatter(null, null, null);
            var watchful = new Quality(1) { Name = "Watchful", Nature = Nature.Status, Category = Category.BasicAbility, AllowedOn = QualityAllowedOn.Character, Cap = 5 };
            var character = new Character();

            Assert.Equal("You now have 3 x Watchful", formatter.DescribeQualityChange(character.AcquireQuality(watchful, 3), watchful));
            Assert.Equal("You've gained 2 x Watchful (new total 5).", formatter.DescribeQualityChange(character.AcquireQuality(watchful, 2), watchful));
            // At the cap of 5, acquiring 1 more leaves the level unchanged; the expected text
            // keeps the double space before the cap.
            Assert.Equal("Watchful has not increased: this quality cannot currently increase past  5.", formatter.DescribeQualityChange(character.AcquireQuality(watchful, 1), watchful));
            // Setting an explicit level gives its own message, even though here it lowers the
            // level from 5 to 2.
            Assert.Equal("An occurrence! Your 'Watchful' Quality is now 2!", formatter.DescribeQualityChange(character.AcquireQualityAtExplicitLevel(watchful, 2), watchful));
        }
    }
}
