using Priderel.Interfaces.Enums;

namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// The thing an outfit equips in one category.
	/// </summary>
	public class OutfitItem : Entity
	{
		public virtual Category Category { get; set; }

		public virtual Quality Quality { get; set; }

		/// <summary>
		/// Back-reference; set it to the outfit whose Items hold this item.
		/// </summary>
		public virtual Outfit Outfit { get; set; }
	}
}
