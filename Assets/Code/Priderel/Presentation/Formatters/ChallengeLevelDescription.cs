using Priderel.Presentation.Enums;

namespace Priderel.Presentation.Formatters
{
    /// <summary>
    /// How a challenge whose odds (target number, in percent) lie in MinRange..MaxRange is described, for skill and for luck challenges.
    /// </summary>
    public class ChallengeLevelDescription
    {
        /// <summary>
        /// MinRange and MaxRange bound the target number. Overlapping bands resolve to whichever
        /// comes first in ChallengeDescriptions.
        /// </summary>
        public ChallengeLevelDescription(int minRange, int maxRange, ChallengeGroup difficultyLevel, string difficultyDescription, string luckDescription)
        {
            MinRange = minRange;
            MaxRange = maxRange;
            DifficultyLevel = difficultyLevel;
            DifficultyDescription = difficultyDescription;
            LuckDescription = luckDescription;
        }

        public int MinRange { get; private set; }

        public int MaxRange { get; private set; }

        public ChallengeGroup DifficultyLevel { get; private set; }

        public string DifficultyDescription { get; private set; }

        /// <summary>
        /// Used only for luck challenges, after "A matter of luck: ".
        /// </summary>
        public string LuckDescription { get; private set; }
    }
}
