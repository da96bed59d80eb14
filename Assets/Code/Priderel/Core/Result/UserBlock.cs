namespace Priderel.Core.Result
{
	/// <summary>
	/// A user's block on another user.
	/// </summary>
	public class UserBlock
	{
	}
}
