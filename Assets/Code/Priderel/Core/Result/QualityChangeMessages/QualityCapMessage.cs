using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
	/// <summary>
	/// A quality did not increase because it is at its cap (or, forced, above it).
	/// </summary>
	public class QualityCapMessage : QualityChangeMessage
	{
		public QualityCapMessage(IQPossession before, IQPossession after, IQEffect qEffect)
			: base(before, after, qEffect)
		{
			var cap = qEffect.AssociatedQuality.Cap;
			// TrueBecauseTooHigh only when the level was already above the cap. With a cap of 10,
			// a level of 12 gives it, and exactly 10 gives False.
			ForceCapped = cap.HasValue && LevelBefore > cap.Value ? ForceCapped.TrueBecauseTooHigh : ForceCapped.False;
		}
	}
}
