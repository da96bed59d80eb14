namespace Priderel.Core.Result
{
	/// <summary>
	/// Tells that a character spent premium currency.
	/// </summary>
	public class CurrencyUsedMessage : CoreMessage
	{
	}
}
