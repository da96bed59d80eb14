/*
 * Extension that returns a component of the given type from a GameObject or its nearest ancestor,
 * walking up the transform chain; it returns null for a null object or when no ancestor has one.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public static class UIHelperFunctions
    {
        public static T FindInParents<T>(this GameObject go) where T : Component
        {
            if (go == null)
            {
                return null;
            }
            var found = go.GetComponent<T>();
            var parent = go.transform.parent;
            while (found == null && parent != null)
            {
                found = parent.gameObject.GetComponent<T>();
                parent = parent.parent;
            }
            return found;
        }
    }
}
