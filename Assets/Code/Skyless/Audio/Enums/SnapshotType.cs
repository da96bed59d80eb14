/*
 * Mixer snapshot choices passed to ISFXService.ChangeSnapshot; Default is 0.
 */
namespace Skyless.Assets.Code.Skyless.Audio.Enums
{
    public enum SnapshotType
    {
        Default,
        DipEnvironment,
        DipLoading
    }
}
