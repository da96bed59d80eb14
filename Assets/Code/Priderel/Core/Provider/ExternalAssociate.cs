/*
 * A named entity with no members of its own.
 */
namespace Priderel.Core.Provider
{
	public class ExternalAssociate : EntityWithName
	{
	}
}
