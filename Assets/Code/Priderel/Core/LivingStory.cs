namespace Priderel.Core
{
	public class LivingStory : EntityWithName
	{
		public virtual string SubscriptionMessage { get; set; }

		/// <summary>Begins the living story for the character; the story itself tells the character about it</summary>
		public virtual LivingStory BeginForCharacter(Character character)
		{
			return this;
		}
	}
}
