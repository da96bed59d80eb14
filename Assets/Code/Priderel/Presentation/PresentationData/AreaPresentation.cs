using System;
using Priderel.Core;

namespace Priderel.Presentation.PresentationData
{
    /// <summary>
    /// A snapshot of an area as seen by one character. It copies the area's display fields, records
    /// whether the character is there, and works out whether entry is locked and why.
    /// </summary>
    [Serializable]
    public class AreaPresentation : EntityPresentation
    {
        public AreaPresentation(Area area, Character character) : base(area)
        {
            // A null area still reaches the base constructor. Every property then keeps its
            // default, so Locked is false.
            if (area == null)
            {
                return;
            }
            Name = area.Name;
            HideName = area.HideName;
            Description = area.Description;
            ImageName = area.ImageName;
            MarketAccessPermitted = area.MarketAccessPermitted;
	        RandomPostcard = area.RandomPostcard;
            MapX = area.MapX;
            MapY = area.MapY;
            // CharacterAt is true only when this area equals the character's CurrentArea.
            CharacterAt = area == character.CurrentArea;

            // The area locks when the character lacks its unlocking quality at any level.
            if (area.UnlocksWithQuality != null)
            {
                var hasQuality = character.HasQualityAtAll(area.UnlocksWithQuality);
                if (!hasQuality)
                {
                    Locked = true;
                    LockedMessage = "You must have " + area.UnlocksWithQuality.Name + " to enter " + area.Name + ".";
                }
            }

            // Checked after the quality lock, so when both apply this message replaces the earlier
            // one.
            if (area.PremiumSubRequired)
            {
                var hasSub = character.PremiumSubscriptionBenefitsApply();
                if (!hasSub)
                {
                    Locked = true;
                    LockedMessage = "Regrettably, only Exceptional Friends may enter " + area.Name + ".";
                }
            }
        }

        public string Name { get; set; }
		public bool HideName { get; set; }
        public string Description { get; set; }
        public string ImageName { get; set; }
        public bool MarketAccessPermitted { get; set; }
        public bool RandomPostcard { get; set; }
        public bool Locked { get; set; }
        public string LockedMessage { get; set; }
        public bool CharacterAt { get; set; }
        public int MapX { get; set; }
        public int MapY { get; set; }
    }
}
