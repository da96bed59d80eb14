using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
	/// <summary>
	/// A quality's level changed by the effect's amount (kept within 0 and the cap).
	/// </summary>
	public class StandardQualityChangeMessage : QualityChangeMessage
	{
		/// <summary>
		/// Adds nothing to the base message; only its type sets it apart.
		/// </summary>
		public StandardQualityChangeMessage(IQPossession before, IQPossession after, IQEffect qEffect)
			: base(before, after, qEffect)
		{
		}
	}
}
