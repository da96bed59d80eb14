namespace Priderel.Core.Result
{
	/// <summary>
	/// A friend of the player's on an outside network.
	/// </summary>
	public class Associate
	{
	}
}
