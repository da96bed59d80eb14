namespace Priderel.Core.Result
{
	/// <summary>
	/// Tells that a character spent premium currency on a branch.
	/// </summary>
	public class FateBranchCurrencyUsedMessage : CurrencyUsedMessage
	{
	}
}
