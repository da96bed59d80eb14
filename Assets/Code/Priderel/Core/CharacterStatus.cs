namespace Priderel.Core
{
	/// <summary>
	/// Where a character stands in its life: playing, retired, or its game over.
	/// </summary>
	public enum CharacterStatus
	{
		Active,
		Retired,
		GameEnded
	}
}
