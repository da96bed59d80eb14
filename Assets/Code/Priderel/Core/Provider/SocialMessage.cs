/*
 * An empty class; it declares no members and holds no state.
 */
namespace Priderel.Core.Provider
{
	public class SocialMessage
	{
	}
}
