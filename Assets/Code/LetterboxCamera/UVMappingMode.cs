/*
 * Chooses how UVs are mapped: STRETCH_MATCH is 0 and the default value, TILING is 1.
 */
namespace LetterboxCamera
{
    public enum UVMappingMode
    {
        STRETCH_MATCH,
        TILING
    }
}
