using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// A shop's requirement: the shop is open only to characters who satisfy all of them.
	/// </summary>
	public class ShopQRequirement : BaseQRequirement
	{
	}
}
