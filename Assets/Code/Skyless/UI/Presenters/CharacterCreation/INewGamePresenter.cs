/*
 * New-game screen. Initialise takes four strings: three titles and a divider text. The presenter
 * exposes GameObjects for its container, footer, a save example and two button containers.
 * SetupSaveObject fills the save example from a SaveFileSnippet and an avatar Texture2D.
 */
using Sirenix.Utilities;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons;
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Candlelight.UI;
using TMPro;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface INewGamePresenter : Interfaces.IPresenter
    {
        void Initialise(string title, string legacyTitle, string mercifulTitle, string dividerText);
        GameObject ContainerObject { get; }
        GameObject FooterObject { get; }
        GameObject SaveExample { get; }
        GameObject LegacyButtonContainer { get; }
        GameObject MercifulButtonContainer { get; }
        /// <summary>
        /// Game.Data.SaveFileSnippet is written partly qualified. It resolves through the enclosing
        /// namespaces to Skyless.Assets.Code.Skyless.Game.Data.
        /// </summary>
        void SetupSaveObject(Game.Data.SaveFileSnippet snippet, Texture2D avatarImage);
    }
}
