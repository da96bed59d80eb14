/*
 * Declares StoreItemType: Digital is 0, Physical is 1 and Subscription is 2.
 */
namespace Priderel.Interfaces.Enums
{
	public enum StoreItemType
	{
		Digital		    = 0,
		Physical	    = 1,
        Subscription    = 2
	}
}
