/*
 * Removes every child of a transform. Children are visited from the last index down to the first.
 * A child that implements IDisposable is disposed; any other child has its game object passed to
 * UnityEngine.Object.Destroy.
 */
using System;
using UnityEngine;

namespace Priderel.Core.ExtensionMethods
{
    public static class TransformExtensions
    { 
        public static void DisposeOrDestroyAllChildren(this Transform transform)
        {
            int i = transform.childCount;
            for (int idx = i-1; idx >=0; idx--)
            {
                Transform childTransform = transform.GetChild(idx);
                if (childTransform is IDisposable)
                {
                    (childTransform as IDisposable).Dispose();
                } else {
                    // Destroy unmanaged instances
                    UnityEngine.Object.Destroy(childTransform.gameObject);
                }
            }
        }

        /// <summary>
        /// Same reverse walk as above, but every child is destroyed and nothing is disposed.
        /// </summary>
        public static void DestroyAllChildren(this Transform transform)
        {
            int i = transform.childCount;
            for (int idx = i - 1; idx >= 0; idx--)
            {
                Transform childTransform = transform.GetChild(idx);
                UnityEngine.Object.Destroy(childTransform.gameObject);
            }
        }
    }    
}
