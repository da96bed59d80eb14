/*
 * Spawns decoration objects from the handler's pending decoration list when this component wakes.
 * It also registers itself on the handler, so other code can reach it through DecoManager.
 */
using UnityEngine;

using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public class LandmarkManager : MonoBehaviour
    {
        [Inject] LandmarkHandler decoHandler { get; set; }
        public GameObject SceneObject;
        public GameObject Decorations;
        [HideInInspector]
        public bool isPlaced = false;
        public string PrefabLocation;
        public string PrefabName;

        private void Awake()
        {
            decoHandler.DecoManager = this;
            
            // The count is captured before the loop because each pass removes the front entry. The
            // list is empty afterwards.
            int decoCount = decoHandler.DecorationsAvailable.Count;
            for (int k = 0; k < decoCount; k = k + 1)
            {
                GameObject decoObject = Instantiate(SceneObject);
                decoObject.transform.position = decoHandler.DecorationsAvailable[0].Position;
                decoObject.transform.SetParent(Decorations.transform);
                decoHandler.DecorationsAvailable.RemoveAt(0);
            }
        }

        public void SetupNewDecoration(Vector3 pos)
        {
            // Instantiates only when the template's own x position is non-zero. The copy is not
            // parented under Decorations.
            if (SceneObject.transform.position.x != 0)
            {
                GameObject decoObject = Instantiate(SceneObject);
                decoObject.transform.position = pos;
            }
        }
    }
}
