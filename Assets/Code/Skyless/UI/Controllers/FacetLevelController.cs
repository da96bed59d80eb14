/*
 * Defines the character creation stages, numbered 1 to 5 from Making to Final.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    /// <summary>
    /// No member is 0, so default(CharacterCreationStage) is an unnamed value.
    /// </summary>
    public enum CharacterCreationStage
    {
        Making = 1,
        History = 2,
        Ambition = 3,
        Face = 4,
        Final = 5
    }
}
