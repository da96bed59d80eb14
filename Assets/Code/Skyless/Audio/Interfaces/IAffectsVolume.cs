/*
 * Anything whose volume can be set from a single float level.
 */
namespace Skyless.Assets.Code.Skyless.Audio.Interfaces
{
    public interface IAffectsVolume
    {
        void SetVolume(float level);
    }
}
