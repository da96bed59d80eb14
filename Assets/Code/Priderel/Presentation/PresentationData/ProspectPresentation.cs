/*
 * Builds a prospect's view model for one character. It copies the prospect's identity and request
 * details, runs the name and description through the formatter's token replacement for that
 * character, and parses the payment text to a number. The prospect is marked locked when it is not
 * open to the character. Its requirement list is made of QRequirementPresentation objects,
 * filtered twice so that only requirements that bound this character and are not hidden remain.
 */
using System.Linq;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Priderel.Presentation.PresentationData
{


    public class ProspectPresentation : EntityPresentation
    {
        public ProspectPresentation(Prospect prospect, Character character, IStoryFormatter formatter, int demand)
            : base(prospect)
        {
            this.Id = prospect.Id;
            this.Name = prospect.Name;
            // The marker text is stripped before token replacement, so it never reaches the
            // displayed name.
            if (this.Name.Contains("[ALWAYS]"))
            {
                this.Name = this.Name.Replace("[ALWAYS]", string.Empty);
            }
            this.Name = formatter.ReplaceAllTokens(this.Name, character);
            this.Category = prospect.Request.Category;
            this.Demand = demand;
            // int.Parse throws on payment text that is null or not a whole number, so such a
            // prospect cannot be presented.
            this.Payment = int.Parse(prospect.Payment);
            this.Description = formatter.ReplaceAllTokens(prospect.Description, character);
            this.QualityName = prospect.Request.Name;
            this.ButtonText = string.Empty;
            this.IsLocked = !prospect.OpenFor(character);

            // Keeps only requirements that report a minimum or a maximum level for this character,
            // then wraps each one in a presentation object.
            this.QualityRequirements =
                prospect.QualitiesRequired.Where(qb => qb.GetMinLevelForQualityPossessor(character).HasValue || qb.GetMaxLevelForQualityPossessor(character).HasValue).Select(x => new QRequirementPresentation(x, character, formatter)).ToList();
            // The hidden-category filter runs after wrapping because the category is read from the
            // wrapped object.
            this.QualityRequirements =
                this.QualityRequirements.Where(
                    qr => (qr.Category != Category.Hidden)
                    ).ToList();
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string QualityName { get; set; }
        public int Demand { get; set; }
        public int Payment { get; set; }
        public string ButtonText { get; set; }

        public System.Collections.Generic.List<QRequirementPresentation> QualityRequirements { get; set; }
        public bool IsLocked { get; set; }
        public Category Category { get; set; }
    }
}
