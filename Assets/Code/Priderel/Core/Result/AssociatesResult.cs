namespace Priderel.Core.Result
{
	/// <summary>
	/// The player's associates, as the associates service finds them.
	/// </summary>
	public class AssociatesResult
	{
	}
}
