using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Utility_Scripts
{
    // A scroll arrow of the character progression screen; the presenter only holds it.
    public class ScrollbarIncrementer : MonoBehaviour
    {
    }
}
