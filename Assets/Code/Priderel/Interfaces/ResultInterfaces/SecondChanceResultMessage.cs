using Priderel.Core;
using Priderel.Core.Result;
using Priderel.Interfaces.PresentationInterfaces;

namespace Priderel.Interfaces.ResultInterfaces
{
	/// <summary>
	/// Tells that a second-chance quality was spent on a challenge, and whether the challenge had succeeded anyway.
	/// </summary>
	public class SecondChanceResultMessage : CoreMessage, ISecondChanceResultMessage
	{
		public SecondChanceResultMessage(Quality secondChanceQuality, Quality challengedQuality, bool succeeded, int secondChanceCost)
		{
			SecondChanceQId = secondChanceQuality.Id;
			ChallengedQId = challengedQuality.Id;
			// The relevant quality is the challenged one, not the one spent, so the message
			// belongs with the challenge.
			RelevantQualityId = challengedQuality.Id;
			Succeeded = succeeded;
			SecondChanceCost = secondChanceCost;
		}

		/// <summary>
		/// The quality that was spent. Its id is looked up again when the message is presented.
		/// </summary>
		public int SecondChanceQId { get; set; }

		public int ChallengedQId { get; set; }

		public bool Succeeded { get; set; }

		public int SecondChanceCost { get; set; }

		public override IResultPresentation GetPresentation(IResultFormatter formatter)
		{
			return formatter.GetSecondChanceResult(this);
		}
	}
}
