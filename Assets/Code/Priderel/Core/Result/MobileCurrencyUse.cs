namespace Priderel.Core.Result
{
	/// <summary>
	/// The logged record of a currency use.
	/// </summary>
	public class MobileCurrencyUse
	{
	}
}
