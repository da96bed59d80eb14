/*
 * Entity recording that one character hunts another from a start time, with a bonus that grows
 * over time.
 */
using System;
using Priderel.Core.Provider;

namespace Priderel.Core
{
	public class Hunting : Entity
	{
		public Hunting()
		{
            // A new hunt starts at the clock's current time.
            FromDateTime = Clock.Instance.Now();
        }
		
		public virtual Character Hunter { get; set; }

		public virtual Character Hunted { get; set; }

        public virtual DateTime FromDateTime { get; set; }

        /// <summary>
        /// Multiplies the number of whole 15-minute periods by the hunter's level in the quality
        /// divided by 50, and caps the result at that level. With level 100 each period adds 2: 47
        /// minutes gives 3 periods and a bonus of 6, and the cap is reached after 50 periods.
        /// </summary>
        public virtual int CurrentBonusFrom(string bonusBasedOnQuality)
        {
            TimeSpan dateTimeDifferenceInMinutes = Clock.Instance.Now().Subtract(FromDateTime);

            var setsOf = dateTimeDifferenceInMinutes.TotalMinutes/15;

            var rounded = (int)Math.Floor(setsOf);

            var qualityLevel = Hunter.GetEffectiveQualityLevel(bonusBasedOnQuality);

            var setPosition = qualityLevel/50;

            var plusToCurrent = rounded*setPosition;
            var plusRounded = (int)Math.Ceiling((double)plusToCurrent);

            if (plusRounded > qualityLevel)
            {
                return (int)qualityLevel;
            }

            return plusRounded;
        }
    }
}
