using Priderel.Core.QAssoc;
using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
	/// <summary>
	/// A relationship quality changed: towards one other character (the relationship given), or towards all.
	/// </summary>
	public class RelationshipQualityChangeMessage : QualityChangeMessage
	{
		public RelationshipQualityChangeMessage(Relationship relationship, IQPossession before, IQPossession after, IQEffect qEffect)
			: base(before, after, qEffect)
		{
			// A null relationship means the change applied to all, and ForRelationship stays
			// false. RelationshipLevel is the level after the change, 0 when it was removed.
			if (relationship != null)
			{
				ForRelationship = true;
				RelationshipLevel = relationship.Level;
				ObjectName = relationship.Object == null ? null : relationship.Object.Name;
			}
		}
	}
}
