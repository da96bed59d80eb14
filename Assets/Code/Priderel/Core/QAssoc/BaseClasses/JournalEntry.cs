namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// An entry in a character's journal.
	/// </summary>
	public class JournalEntry : Entity
	{
	}
}
