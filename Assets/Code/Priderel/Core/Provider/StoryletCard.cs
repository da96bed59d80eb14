namespace Priderel.Core.Provider
{
	/// <summary>A card in a character's hand: the storylet it opens and the setting it was drawn in</summary>
	public class StoryletCard : Entity
	{
		public virtual Event RootEvent { get; set; }

		/// <summary>
		/// Null until a setting is assigned; nothing in this class fills it in.
		/// </summary>
		public virtual Setting AcquiredInSetting { get; set; }
	}
}
