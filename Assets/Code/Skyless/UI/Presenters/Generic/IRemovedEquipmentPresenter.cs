/*
 * Removed-equipment entry. Init takes the quality's icon sprite and its name, and nothing else is
 * declared.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Candlelight.UI;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine.Assertions;
using Candlelight;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IRemovedEquipmentPresenter : Interfaces.IPresenter
    {
        void Init(Sprite icon, string qualityName);
    }
}
