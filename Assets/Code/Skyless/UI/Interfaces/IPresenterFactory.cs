/*
 * Covariant in T, so a factory of a derived presenter type can stand in for a factory of its base
 * type.
 */
using Priderel.Core.Provider;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPresenterFactory<out T>
    {
        /// <summary>
        /// prefabSuffix is optional.
        /// </summary>
        T Create(Transform transform, string prefabSuffix = "");
        T Create(GameObject transform);
    }
}
