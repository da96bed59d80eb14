/*
 * Contract for building and presenting the procedural world. It generates a whole GeneratedWorld,
 * a Region or a Segment, shows a segment relative to the player's Transform and hides it. Shown
 * segments are reported as SegmentPosition values. It also covers loading and clearing regions,
 * validating a generated world, unloading the tutorial scene and resetting.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
    public interface IWorldGenerator
    {
        void GenerateRegion(Region region);
        void GenerateSegment(Segment segment);
        void ShowSegment(Segment segment, Transform playerTransform);
        void HideSegment(Segment segment);
        IEnumerable<SegmentPosition> ShownSegments { get; }
        GeneratedWorld GenerateNewWorld();
        void ValidateWorldData(GeneratedWorld world);
        /// <summary>
        /// Both callbacks default to null and inTutorial to false, so a caller may pass only the
        /// region.
        /// </summary>
        void LoadRegion(Region region, Action beginCallback = null, Action endCallback = null, bool inTutorial = false);
        void UnloadTutorialScene();
        void Reset();
        void ClearRegion();
        void RemoveFromShownSegements(SegmentPosition segmentPosition);
        void FinishOpeningSequence();
    }
}
