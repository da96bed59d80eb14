namespace Priderel.Core.Result.DifficultyMessages
{
	/// <summary>
	/// A challenge on a quality was passed.
	/// </summary>
	public class DifficultyRollSuccessMessage : DifficultyRollMessage
	{
		/// <summary>
		/// Fixes Succeeded to true; every other argument passes through unchanged.
		/// </summary>
		public DifficultyRollSuccessMessage(Quality quality, int qualityLevel, int difficultyLevel, bool recentlyHadSecondChance)
			: base(quality, qualityLevel, difficultyLevel, true, recentlyHadSecondChance)
		{
		}
	}
}
