/*
 * Supplies the list of AffiliationQualities entries through one getter.
 */
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.Data
{
    public interface IAffiliationQualitiesLibrary
    {
        List<AffiliationQualities> GetAffiliationQualities();
    }

}
