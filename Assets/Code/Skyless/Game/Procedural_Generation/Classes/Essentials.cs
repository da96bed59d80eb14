/*
 * Serializable description of one scene placement: which SceneData, whether it is static, and its
 * segment and position.
 */
using System;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class EssentialScene
    {
        public SceneData Scene;
        public bool IsStatic;
        public SegmentPosition Segment;
        public Vector2 Position;
    }
}
