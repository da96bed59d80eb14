/*
 * Checks the requirement-text formatters and level descriptions on Quality objects built in
 * memory, with no game running.
 */
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Formatters.RequirementTextFormatters;
using Xunit;

namespace Skyless.Tests
{
    public class QualityTextTests
    {
        [Fact]
        public void WordyRequirementListsTheLevelDescriptionsAndMarksTheCharactersCurrentOne()
        {
            // The level descriptions are bands that start at the given level: Shattered from 0,
            // Battered from 3, Sound from 6; the trailing colon of the name does not appear in the
            // output.
            var hull = new Quality(1) { Name = "Hull:", LevelDescriptionText = "0|Shattered~3|Battered~6|Sound" };

            // With a minimum of 3 and the character at 4, the bands from Battered up are listed,
            // and Battered is marked current because 4 lies in its band of 3 to 5.
            Assert.Equal("Unlocked when [q-name]Hull[/q-name] is:[list][listitem-current]Battered[/listitem][listitem]Sound[/listitem][/list]",
                WordyStatQRequirementText.DescribeMin(hull, 3, 4));
            Assert.Equal("Unlocked when [q-name]Hull[/q-name] is:[list][listitem]Sound[/listitem][/list]",
                WordyStatQRequirementText.DesribeMinAndMax(hull, 5, 7, 4));
            Assert.Equal("4 - Battered", hull.QualityLevelDescription(4));
        }

        [Fact]
        public void ThingRequirementsCountThingsInTheSingularAndPlural()
        {
            var memory = new Quality(2) { Name = "Memory", Nature = Nature.Thing };

            // For a Thing quality the name is pluralised with counts (Memory becomes Memories);
            // the true flag gives a cost sentence, and false gives an unlocked-with sentence
            // naming the character's 5 and the 2 needed.
            Assert.Equal("This will cost 3 x [q-name]Memories[/q-name]", UnlockedThingQRequirementText.DescribeMin(memory, 3, 5, true));
            Assert.Equal("You unlocked this with 5 [q-name]Memories[/q-name] [em](you needed 2)[/em]",
                UnlockedThingQRequirementText.DescribeMin(memory, 2, 5, false));
            Assert.Equal("You unlocked this by having no [q-name]Memories[/q-name] [em](you needed 1 at most)[/em]",
                UnlockedThingQRequirementText.DescribeMax(memory, 1, 0));
        }
    }
}
