using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// An event's requirement: the event is open only to possessors who satisfy all of them.
	/// </summary>
	public class EventQRequirement : BaseQRequirement
	{
	}
}
