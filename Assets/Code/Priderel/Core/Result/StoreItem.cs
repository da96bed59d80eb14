namespace Priderel.Core.Result
{
	/// <summary>
	/// An item offered in the premium store.
	/// </summary>
	public class StoreItem
	{
	}
}
