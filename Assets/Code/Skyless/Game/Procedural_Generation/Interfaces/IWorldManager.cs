/*
 * Start-up entry points, Initialise with a partial flag and LateInitialise, plus an
 * opening-tutorial atmosphere call and player-location update.
 */
namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces
{
	public interface IWorldManager
    {
        void Initialise(bool partialInit);
        void LateInitialise();
        void ForceOpeningTutorialAtmos();
        void UpdatePlayerLocation();
    }
}
