/*
 * Wraps frame timing as methods returning float deltas: scaled, fixed-step and unscaled.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IUnityTime
    {
        float DeltaTime();
        float FixedDeltaTime();
        float UnscaledDeltaTime();
    }
}
