/*
 * Builds chart landmark objects from a prefab loaded out of Resources, instantiating it through
 * the Zenject container under the given parent so the new object's [Inject] fields are filled
 * before the caller sets it up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Skyless.Assets.Code.Skyless.UI.Chart
{
    public class ChartLandmarkFactory : Factory<ChartLandmarkObject>
    {
        private readonly DiContainer _diContainer;

        private const string _prefabPath = "Prefabs/Chart/ChartLandmarkObject";

        public ChartLandmarkFactory(DiContainer diContainer)
        {
            _diContainer = diContainer;
        }

        public ChartLandmarkObject Create(Transform parent)
        {
            ChartLandmarkObject prefab = Resources.Load<ChartLandmarkObject>(_prefabPath);
            return _diContainer.InstantiatePrefabForComponent<ChartLandmarkObject>(prefab, parent);
        }
    }
}
