/*
 * One quality effect row, initialised with an icon name, quality name, description, level and a
 * setTo flag.
 */
using Candlelight.UI;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface IFacetQualityEffectPresenter : IPresenter
    {
        void Init(string iconName, string qualityName, string description, int level, bool setTo);
    }
}
