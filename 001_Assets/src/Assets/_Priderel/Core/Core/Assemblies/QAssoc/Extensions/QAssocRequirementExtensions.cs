using System.Collections.Generic;
using System.Linq;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssocExtensions
{
  public static class QAssocRequirementExtensions
  {
    /// <summary>
    /// True when the possessor satisfies every requirement in the collection (an empty or missing collection locks nothing).
    /// </summary>
    public static bool OpenFor<T>(this IEnumerable<T> requirements, IPossessesQualities possessor) where T : IQRequirement
    {
      return requirements == null || requirements.All(requirement => requirement.SatifiesRequirements(possessor));
    }
  }
}
