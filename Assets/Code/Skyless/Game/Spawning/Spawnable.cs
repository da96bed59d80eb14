/*
 * An empty ScriptableObject type used as a spawnable asset marker.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Spawning
{
    public class Spawnable : ScriptableObject
    {
    }
}
