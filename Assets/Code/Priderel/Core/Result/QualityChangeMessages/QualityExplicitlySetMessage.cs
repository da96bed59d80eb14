using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
	/// <summary>
	/// A quality was set to a level regardless of its previous one.
	/// </summary>
	public class QualityExplicitlySetMessage : QualityChangeMessage
	{
		public QualityExplicitlySetMessage(IQPossession before, IQPossession after, IQEffect qEffect)
			: base(before, after, qEffect)
		{
		}

		/// <summary>
		/// Always true, whatever the levels before and after.
		/// </summary>
		public override bool IsSetToExactly
		{
			get { return true; }
		}
	}
}
