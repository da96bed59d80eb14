namespace Priderel.Core
{
	public class LivingStory : EntityWithName
	{
		public virtual string SubscriptionMessage { get; set; }
	}
}
