/*
 * An editor-creatable asset whose only content is one serialized AmbientMessageHandler, so ambient
 * message setups can be authored as separate project assets.
 */
using JetBrains.Annotations;
using Skyless.Assets.Code.Skyless.Game.Messages;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    [CreateAssetMenu(menuName = "Skyless Objects/Messages/New Ambient Message", fileName = "Ambient Message", order = 13)]
    [System.Serializable, UsedImplicitly]
    public class AmbientMessageSObj : ScriptableObject
    {
        public AmbientMessageHandler AmbientMessages;
    }
}
