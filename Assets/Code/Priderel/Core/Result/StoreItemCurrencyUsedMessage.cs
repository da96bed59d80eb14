namespace Priderel.Core.Result
{
	/// <summary>
	/// Tells that a character spent premium currency on a store item.
	/// </summary>
	public class StoreItemCurrencyUsedMessage : CurrencyUsedMessage
	{
	}
}
