namespace Priderel.Core.QAssoc
{
	/// <summary>
	/// One character's level of a relationship-capable quality towards another character.
	/// </summary>
	public class Relationship
	{
		public virtual Quality AssociatedQuality { get; set; }

		public virtual int Level { get; set; }

		/// <summary>
		/// Subject holds the level; Object is the character it is held towards.
		/// </summary>
		public virtual Character Subject { get; set; }

		public virtual Character Object { get; set; }
	}
}
