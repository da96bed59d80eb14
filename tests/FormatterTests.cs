using Priderel.Core;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Formatters;
using Priderel.Presentation.Formatters.ResultTextFormatters;
using Xunit;

namespace Skyless.Tests
{
    public class FormatterTests
    {
        private static BaseQEffect ChangeBy(Quality quality, int level)
        {
            return new BaseQEffect { AssociatedQuality = quality, Level = level };
        }

        [Fact]
        public void RequirementTextTellsWhatIsNeededAndWhatUnlockedIt()
        {
            var jade = new Quality(20) { Name = "Jade Fragment", Nature = Nature.Thing, Category = Category.Curiosity, AllowedOn = QualityAllowedOn.User };
            var requirement = new BranchQRequirement { AssociatedQuality = jade, MinLevel = 3 };
            var possessor = new User("Captain");
            possessor.EnactQEffect(ChangeBy(jade, 1));

            Assert.Equal("You need 3 [q-name]Jade Fragments[/q-name] [em](you have 1)[/em]", requirement.RequirementTextFor(1, possessor, false));

            possessor.EnactQEffect(ChangeBy(jade, 4));
            Assert.Equal("You unlocked this with 5 [q-name]Jade Fragments[/q-name] [em](you needed 3)[/em]", requirement.RequirementTextFor(5, possessor, false));

            requirement.CustomUnlockedMessage = "The jade glitters.";
            Assert.Equal("The jade glitters.", requirement.RequirementTextFor(5, possessor, false));
        }

        [Fact]
        public void ResultTextDescribesTheChangeAnEffectMade()
        {
            var watchful = new Quality(1) { Name = "Watchful", Nature = Nature.Status, Category = Category.BasicAbility, AllowedOn = QualityAllowedOn.User, Cap = 5 };
            var possessor = new User("Captain");

            Assert.Equal("You now have 3 x Watchful", possessor.EnactQEffect(ChangeBy(watchful, 3)).GetStandardQualityChangeText(watchful));
            Assert.Equal("You've gained 2 x Watchful (new total 5).", possessor.EnactQEffect(ChangeBy(watchful, 2)).GetStandardQualityChangeText(watchful));
            Assert.Equal("Watchful has not increased: this quality cannot currently increase past  5.", possessor.EnactQEffect(ChangeBy(watchful, 1)).GetQualityAtCapText(watchful));
            Assert.Equal("Your 'Watchful' Quality has gone!", possessor.EnactQEffect(new BaseQEffect { AssociatedQuality = watchful, SetToExactly = 0 }).GetQualitySetToText(watchful));
        }
    }
}
