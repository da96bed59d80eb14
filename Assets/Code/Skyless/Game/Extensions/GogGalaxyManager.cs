/*
 * Declares a component with no members, so attaching it adds no behaviour.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Extensions
{
    public class GogGalaxyManager : MonoBehaviour
    {
    }
}
