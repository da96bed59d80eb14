namespace Priderel.Core.Result
{
	/// <summary>
	/// A user's friendship with another user.
	/// </summary>
	public class UserFriend
	{
	}
}
