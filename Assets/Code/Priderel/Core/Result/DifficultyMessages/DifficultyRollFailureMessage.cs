namespace Priderel.Core.Result.DifficultyMessages
{
	/// <summary>
	/// A challenge on a quality was failed.
	/// </summary>
	public class DifficultyRollFailureMessage : DifficultyRollMessage
	{
		/// <summary>
		/// Fixes Succeeded to false; every other argument passes through unchanged.
		/// </summary>
		public DifficultyRollFailureMessage(Quality quality, int qualityLevel, int difficultyLevel, bool recentlyHadSecondChance)
			: base(quality, qualityLevel, difficultyLevel, false, recentlyHadSecondChance)
		{
		}
	}
}
