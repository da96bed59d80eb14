/*
 * Links one user to one world with the privilege level held there.
 */
namespace Priderel.Core
{
	public class UserWorldPrivilege : Entity
	{
		public virtual User User { get; set; }

		public virtual World World { get; set; }

		public virtual PrivilegeLevel PrivilegeLevel { get; set; }
	}
}
