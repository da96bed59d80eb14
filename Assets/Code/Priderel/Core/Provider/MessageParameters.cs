/*
 * An empty class with no members or state.
 */
namespace Priderel.Core.Provider
{
	public class MessageParameters
	{
	}
}
