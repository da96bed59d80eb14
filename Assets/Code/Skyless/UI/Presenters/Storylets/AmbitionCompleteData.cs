/*
 * Pairs a quality id with a victory GameObject.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public struct AmbitionCompleteData
    {
        public int qualityId;
        public GameObject VictoryGameObject;
    }
}
