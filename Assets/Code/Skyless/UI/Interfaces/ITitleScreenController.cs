/*
 * Title screen: initialisation from save file snippets and the TitleScreen script, which returns
 * an Action; new games, either fresh or from a legacy character; and a stored advert image and
 * url.
 */
using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface ITitleScreenController : IController
    {
        Action InitTitleScreen(List<SaveFileSnippet> ensurePresenceOfSnippets, TitleScreen titleScreenScript);
        void NewGame(); 
        /// <summary>
        /// global:: is required because inside this namespace a bare Skyless resolves to
        /// Skyless.Assets.Code.Skyless, which would send Skyless.Game.Data to the imported
        /// Skyless.Assets.Code.Skyless.Game.Data instead of the root namespace.
        /// </summary>
        void CreateNewGameFromLegacyScreen(global::Skyless.Game.Data.SkylessCharacter legacyCharacter);
        void DestroyTitleScreen();
        void StoreDeathControllerReference(IDeathInterstitialController deathController);
        bool NewAdvertExists();
        void StoreNewAdvert(Sprite image, string url);
        Sprite ReturnNewAdvertsImage();
        string ReturnNewAdvertsUrl();
    }
}
