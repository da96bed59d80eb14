/*
 * Carries the outcome of one challenge roll. The success and failure subclasses fix Succeeded, and
 * the constructor copies the quality's id and image along with the two levels that were compared.
 * GetPresentation sends the message to the formatter's difficulty-specific method instead of
 * CoreMessage's generic one.
 */
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result.DifficultyMessages
{
	/// <summary>
	/// The outcome of a challenge roll on a quality (see ChallengeArbiter.JudgeChallenge).
	/// </summary>
	public abstract class DifficultyRollMessage : CoreMessage, IDifficultyResultMessage
	{
		protected DifficultyRollMessage(Quality quality, int qualityLevel, int difficultyLevel, bool succeeded, bool recentlyHadSecondChance)
		{
			// QAssocId and RelevantQualityId both take the quality's id. A null quality throws at
			// this line.
			QAssocId = quality.Id;
			RelevantQualityId = quality.Id;
			Image = quality.Image;
			QualityLevel = qualityLevel;
			DifficultyLevel = difficultyLevel;
			Succeeded = succeeded;
			RecentlyHadSecondChance = recentlyHadSecondChance;
		}

		/// <summary>The id of the challenged quality</summary>
		public int QAssocId { get; set; }

		public int QualityLevel { get; set; }

		public int DifficultyLevel { get; set; }

		public bool Succeeded { get; set; }

		public bool RecentlyHadSecondChance { get; set; }

		public override IResultPresentation GetPresentation(IResultFormatter formatter)
		{
			return formatter.GetDifficultyResult(this);
		}
	}
}
