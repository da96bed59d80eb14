/*
 * Highway effect row. Its one method, Init, takes an icon name, description text, an int level and
 * an IWellKnownSpriteProvider.
 */
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine;
using UnityEngine.Assertions;
using Skyless.Assets.Code.Skyless.UI.Controllers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{

    public interface IHighwayEffectPresenter : Interfaces.IPresenter
    {
         /// <summary>
         /// The sprite provider is passed in per call, so the presenter does not need its own
         /// reference before Init.
         /// </summary>
         void Init(string iconName, string description, int level, IWellKnownSpriteProvider spriteProvider);
    }
}
