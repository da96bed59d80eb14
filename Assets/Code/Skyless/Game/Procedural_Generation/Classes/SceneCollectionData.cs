/*
 * Serializable pairing of a scene library with a count.
 */
using System;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class SceneCollectionData
    {
        public SceneLibrary Library;
        public int Count;
    }
}
