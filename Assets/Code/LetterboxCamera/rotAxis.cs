/*
 * Picks a rotation axis: xAxis is 0, yAxis is 1 and zAxis is 2.
 */
namespace LetterboxCamera
{
    public enum rotAxis
    {
        xAxis,
        yAxis,
        zAxis
    }
}
