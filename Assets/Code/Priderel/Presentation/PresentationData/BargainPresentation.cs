using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Priderel.Presentation.PresentationData
{
    /// <summary>
    /// Display data for a market bargain as seen by one character. It cleans the name and runs the
    /// name and description through the formatter's token replacement. It copies offer and price
    /// details, locks the bargain when it is not open to the character, and builds the visible
    /// requirement list.
    /// </summary>
    public class BargainPresentation : EntityPresentation
    {
        public BargainPresentation(Bargain bargain, Character character, IStoryFormatter formatter) : base(bargain)
        {
            Category = bargain.Offer.Category;
            Id = bargain.Id;
            Name = bargain.Name;
            // The [ALWAYS] marker is stripped before token replacement so it never reaches the
            // display text.
            if (Name.Contains("[ALWAYS]"))
            {
                Name = Name.Replace("[ALWAYS]", string.Empty);
            }

            Name = formatter.ReplaceAllTokens(Name, character);
            Description = formatter.ReplaceAllTokens(bargain.Description, character);

            // Teaser is copied as is, with no token replacement, unlike Name and Description.
            Teaser = bargain.Teaser;
            QualityName = bargain.Offer.Name;
            Price = Convert.ToInt32(bargain.Price);
            Stock = bargain.Stock;
            ButtonText = string.Empty;
            IsLocked = !bargain.OpenFor(character);

            // Keeps only requirements that give this character a minimum or a maximum level,
            // wrapping each for display.
            QualityRequirements = bargain.QualitiesRequired.Where(qb => qb.GetMinLevelForQualityPossessor(character).HasValue || qb.GetMaxLevelForQualityPossessor(character).HasValue)
                                                           .Select(x => new QRequirementPresentation(x, character, formatter)).ToList();
            
            // Requirements in the Hidden category are then dropped, so they never appear even when
            // they apply.
            QualityRequirements = QualityRequirements.Where(qr => qr.Category != Category.Hidden).ToList();
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public string Teaser { get; set; }
        public string QualityName { get; set; }
        public int Price { get; set; }
        public int Stock { get; set; }
        public string ButtonText { get; set; }

        public List<QRequirementPresentation> QualityRequirements { get; set; }

        public bool IsLocked { get; set; }

        public Category Category { get; set; }
    }
}
