/*
 * Scout contract: init, launch, and a settable ScoutIsScouting flag.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IScoutService
    {
        void InitScoutService();
        bool ScoutIsScouting { get; set; }

        void LaunchScout();
    }
}
