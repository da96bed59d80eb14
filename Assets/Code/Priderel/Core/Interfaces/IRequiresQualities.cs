using System.Collections.Generic;
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core.Interfaces
{
    public interface IRequiresQualities
    {
        IEnumerable<BaseQRequirement> QualitiesRequired { get; }

        /// <summary>
        /// Both bounds are nullable, so a requirement may set only a minimum, only a maximum, or
        /// neither.
        /// </summary>
        void AddQualityRequired(Quality q, int? minLevel, int? maxLevel);

        void RemoveQualityRequired(Quality q);

        /// <summary>
        /// IPossessesQualities may only satisfy the requirements by possessing said Qualities
        /// at a required level, and this method enforces that before returning true
        /// </summary>
        bool OpenFor(IPossessesQualities c);
    }
}
