/*
 * Groups a character's quality possessions under a name for display. The possessions are sorted by
 * each quality's Ordering and wrapped as PossessionPresentation objects. The group's appearance
 * comes from the override when one is given. Otherwise the formatter picks it from the first
 * quality in input order, which is null for an empty group.
 */
using System.Collections.Generic;
using System.Linq;
using Priderel.Core.QAssoc;
using Priderel.Presentation.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Core;

namespace Priderel.Presentation.PresentationData
{


    public class QualityGroupPresentation
    {
        public QualityGroupPresentation(string name, IEnumerable<CharacterQPossession> qPossessions, Character character, IStoryFormatter formatter, QualityAppearance? overrideAppearance = null)
        {
            // Materialises the sequence once, reusing it if it is already an array, so the two
            // queries below do not enumerate it twice.
            var possessionsArray = qPossessions as CharacterQPossession[] ?? qPossessions.ToArray();
            var firstQuality = possessionsArray.Select(x => x.AssociatedQuality).FirstOrDefault();
            Name = name;
            Possessions = possessionsArray.OrderBy(x => x.AssociatedQuality.Ordering).Select(y => new PossessionPresentation(y, character, formatter)).ToList();
            if (overrideAppearance != null)
            {
                Appearance = overrideAppearance.Value;
            }
            else
            {
                Appearance = formatter.GetQualityCategoryAppearance(firstQuality);
            }
        }

        public string Name { get; set; }
        public List<PossessionPresentation> Possessions { get; set; }
        public QualityAppearance Appearance { get; set; }
    }
}
