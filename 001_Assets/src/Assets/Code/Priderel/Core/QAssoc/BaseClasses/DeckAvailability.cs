namespace Priderel.Core.QAssoc.BaseClasses
{
	/// <summary>
	/// Whether a deck's storylets are drawn as usual or are unique (playable without spending actions in StoryNexus worlds).
	/// </summary>
	public enum DeckAvailability
	{
		Standard = 0,
		Unique = 1
	}
}
