/*
 * Defines a scene library asset holding a list of SceneData, plus a plain model that bundles a
 * SkylessScene with its SceneData, position and rotation for loading.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [CreateAssetMenu(fileName = "SceneData", menuName = "Skyless Objects/Scenes/New Scene Library", order = 0)]

    public class SceneLibrary : ScriptableObject
    {
        public List<SceneData> ScenesInLibrary;     
    }


    public class SceneLoadingModel
    {
        public SkylessScene SkylessScene;
        public SceneData SceneData;
        public Vector2 Position;
        public float Rotation;

        /// <summary>
        /// The parameters map in order to SkylessScene, SceneData, Position and Rotation.
        /// </summary>
        public SceneLoadingModel(SkylessScene c, SceneData s , Vector2 p, float r) {
            SkylessScene = c;
            SceneData = s;
            Position = p;
            Rotation = r;
        }
    }
}
