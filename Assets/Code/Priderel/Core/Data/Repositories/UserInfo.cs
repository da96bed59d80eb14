namespace Priderel.Core.Data.Repositories
{
	/// <summary>
	/// The details a user signs in with; IUserService only hands it on.
	/// </summary>
	public class UserInfo
	{
	}
}
