using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core
{
	/// <summary>
	/// Requirement collections (a shop's, a branch's, a piece of equipment's...) as locks.
	/// </summary>
	public static class QRequirementExtensions
	{
		/// <returns>True when the possessor satisfies every requirement (an empty or missing collection locks nothing)</returns>
		public static bool OpenFor<T>(this IEnumerable<T> requirements, IPossessesQualities possessor) where T : IQRequirement
		{
			// All stops at the first requirement the possessor fails, so the remaining
			// requirements are not checked.
			return requirements == null || requirements.All(requirement => requirement.SatifiesRequirements(possessor));
		}
	}
}
