/*
 * Declares one setup call for character creation, taking a legacy character, a legacy-mode flag, a
 * tutorial character and an Action for the end.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.UI.Controllers
{
    public interface ICharacterCreationController : IController
    {
        void Initialise(SkylessCharacter legacyCharacter, Action endAction, bool legacyMode, SkylessCharacter tutorialCharacter);
    }
}
