using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// An effect that an event bestows on whoever enters it; on a relationship-capable quality it acts on all the relationships.
	/// </summary>
	public class EventQEffect : BaseQEffect, IQEffectWithRelationship
	{
	}
}
