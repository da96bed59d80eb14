using Priderel.Interfaces.Enums;

namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// The deck availabilities that the rules name: a deck's Availability is a Frequency.
	/// </summary>
	public static class DeckAvailability
	{
		/// <summary>
		/// An alias, so the rules can name the value without the enum.
		/// </summary>
		public const Frequency Unique = Frequency.Unique;
	}
}
