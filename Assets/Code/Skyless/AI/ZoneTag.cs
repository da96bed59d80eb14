/*
 * Empty ScriptableObject creatable from the asset menu; instances differ only by identity.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    [CreateAssetMenu(fileName = "Zone Tag", menuName = "Skyless Objects/AI/Zone Tag", order = 1)]
    public class ZoneTag : ScriptableObject
    {
    }

}
