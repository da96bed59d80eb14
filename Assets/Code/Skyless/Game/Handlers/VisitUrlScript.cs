using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{
    /// <summary>
    /// Holds the address that the title screen's advert links to.
    /// </summary>
    public class VisitUrlScript : MonoBehaviour
    {
        /// <summary>
        /// Only stored here; this component has no behaviour of its own.
        /// </summary>
        public string URL;
    }
}
