/*
 * Takes the new Segment on a segment change, and a target Unity Color for LerpToColor.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IAmbientColourService
    {
        void SegmentChange(Segment segment);
        void LerpToColor(Color lerpTo);
    }
}
