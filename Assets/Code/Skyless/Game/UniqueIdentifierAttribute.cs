/*
 * A property attribute with no members, used to mark unique identifier fields.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game
{
    public class UniqueIdentifierAttribute : PropertyAttribute
    {
    }
}
