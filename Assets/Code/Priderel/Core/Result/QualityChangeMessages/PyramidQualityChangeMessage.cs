using Priderel.Core.QAssoc.Interfaces;
using Priderel.Interfaces.ResultInterfaces;

namespace Priderel.Core.Result.QualityChangeMessages
{
	/// <summary>
	/// A pyramid quality gained or lost change points, and perhaps levels with them (see XPChangeStrategy).
	/// </summary>
	public class PyramidQualityChangeMessage : QualityChangeMessage
	{
		/// <summary>
		/// Adds nothing to the base message; only its type sets it apart.
		/// </summary>
		public PyramidQualityChangeMessage(IQPossession before, IQPossession after, IQEffect qEffect)
			: base(before, after, qEffect)
		{
		}
	}
}
