/*
 * An editor-creatable asset that holds a list of affiliation quality entries set in the inspector
 * and returns that same list instance through the library interface.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Data
{
    [CreateAssetMenu(order = 21, fileName = "AffiliationQualitiesLibrary", menuName = "Skyless Objects/AffiliationQualitiesLibrary")]
    public class AffiliationQualitiesLibrary : ScriptableObject, IAffiliationQualitiesLibrary
    {
        public List<AffiliationQualities> Affiliations;
        
        public List<AffiliationQualities> GetAffiliationQualities()
        {
            return Affiliations;
        }
    }
}
