/*
 * Plain holder for a segment's start and end radius and length values.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    public class SegmentDimensions
    {
        public int RadiusStart;
        public int RadiusEnd;
        public int LengthStart;
        public int LengthEnd;
    }
}
