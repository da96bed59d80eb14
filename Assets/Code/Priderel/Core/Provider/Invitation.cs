/*
 * An entity whose only state is its InvitationState, Active until set.
 */
namespace Priderel.Core.Provider
{
	public class Invitation : Entity
	{
		public virtual InvitationState State { get; set; }
	}
}
