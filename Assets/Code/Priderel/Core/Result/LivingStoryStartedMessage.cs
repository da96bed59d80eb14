using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result
{
	/// <summary>
	/// Tells that entering an event began a living story for the character.
	/// </summary>
	public class LivingStoryStartedMessage : CoreMessage, ILivingStoryMessage
	{
		public LivingStoryStartedMessage(LivingStory livingStory)
		{
			LivingStoryId = livingStory.Id;
			// The shown text is the story's subscription message; livingStory must not be null.
			Message = livingStory.SubscriptionMessage;
		}

		public int LivingStoryId { get; set; }

		public override IResultPresentation GetPresentation(IResultFormatter formatter)
		{
			return formatter.GetLivingStoryResult(this);
		}
	}
}
