using System;
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Data
{
    /// <summary>
    /// An affiliation of the captain, and the qualities a successor inherits through it, with the quotes shown on the legacy screen.
    /// </summary>
    [Serializable]
    public class AffiliationQualities
    {
        /// <summary>
        /// Affiliation id; Qualities lists the quality ids inherited through it.
        /// </summary>
        public int Affiliation;
        /// <summary>
        /// Starts empty, so a new instance never has a null list.
        /// </summary>
        public List<int> Qualities = new List<int>();
        public string AffiliationInheritenceQuote;
        public string AffiliationVictoryGiftQuote;
    }
}
