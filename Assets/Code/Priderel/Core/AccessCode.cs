/*
 * Adds no members, so it is a named entity carrying only its base state.
 */
namespace Priderel.Core
{
	public class AccessCode : EntityWithName
	{
	}
}
