using System.Collections.Generic;

namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// A set of things a character keeps to equip together, one per category; one outfit is the selected one.
	/// </summary>
	public class Outfit : Entity
	{
		public Outfit()
		{
			// Starts empty, so a new outfit's Items is not null.
			Items = new List<OutfitItem>();
		}

		public virtual IList<OutfitItem> Items { get; set; }

		public virtual bool Selected { get; set; }
	}
}
