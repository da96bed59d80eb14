/*
 * A named entity with only the inherited id and name.
 */
namespace Priderel.Core.PaymentObjects
{
	public class Currency : EntityWithName
	{
	}
}
