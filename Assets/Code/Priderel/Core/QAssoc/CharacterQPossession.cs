using System.Collections.Generic;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// A character's possession of a quality. A slot possession holds the thing equipped in it;
	/// a relationship-capable possession holds the character's relationships through it.
	/// </summary>
	public class CharacterQPossession : BaseQPossession, IQPossessionWithRelationship
	{
		public CharacterQPossession()
		{
			Relationships = new List<Relationship>();
		}

		public virtual CharacterQPossession EquippedPossession { get; set; }

		public virtual IList<Relationship> Relationships { get; set; }

		public override IQPossession Clone()
		{
			var clone = (CharacterQPossession)base.Clone();
			// Gives the clone its own list, a null one becoming empty, so adding or removing
			// relationships on one doesn't touch the other; the Relationship objects and
			// EquippedPossession stay shared.
			clone.Relationships = new List<Relationship>(Relationships ?? new List<Relationship>());
			return clone;
		}
	}
}
