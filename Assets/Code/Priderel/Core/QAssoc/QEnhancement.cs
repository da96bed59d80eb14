using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// A bonus (or malus) that an equipped thing adds to the effective level of another quality.
	/// </summary>
	public class QEnhancement : Entity, IQAssocWithLevel
	{
		public virtual Quality AssociatedQuality { get; set; }

		public virtual int Level { get; set; }

		/// <summary>
		/// Shows "?" in place of the name when no quality is attached, e.g. "? 3".
		/// </summary>
		public override string ToString()
		{
			return (AssociatedQuality == null ? "?" : AssociatedQuality.Name) + " " + Level;
		}
	}
}
