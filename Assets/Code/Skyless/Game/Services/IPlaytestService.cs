/*
 * Playtest hooks: a Playtesting query, setup against a SceneBehaviour, and an ambient-colour call.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IPlaytestService
    {
        bool Playtesting();
        void InitialisePlaytesting(SceneBehaviour currentScene);
        void SetAmbientColour();
    }
}
