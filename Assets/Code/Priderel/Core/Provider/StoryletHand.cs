/*
 * Declares a hand type that has no members and holds no state.
 */
namespace Priderel.Core.Provider
{
	public class StoryletHand
	{
	}
}
