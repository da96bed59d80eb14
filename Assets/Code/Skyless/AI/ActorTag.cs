/*
 * Unity asset that serves as an actor tag with a ChainWrath flag and can be sorted. In comparisons
 * it sorts after null and equals only the same instance. Any other tag is ordered by Unity
 * instance id.
 */
using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.AI
{
    [CreateAssetMenu(fileName = "Tag", menuName = "Skyless Objects/AI/Actor Tag", order = 1)]
    public class ActorTag : ScriptableObject, IComparable
    {
        public bool ChainWrath = false;
        public int CompareTo(object obj)
        {
            // A null argument returns 1; an argument that is not an ActorTag throws
            // ArgumentException.
            if (obj == null) return 1;
            var x = obj as ActorTag;
            if (x == null)
            {
                throw new System.ArgumentException("Object is not a Temperature");
            }

            if (x == this)
            {
                return 0;
            }
            else
            {
                return GetInstanceID().CompareTo(x.GetInstanceID());
            }
        }
    }
}
