/*
 * D-pad hint presenter. Init takes two strings, one for the hide/show item and one for all d-pads,
 * and ClearDisposables is its cleanup call.
 */
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using TMPro;
using UnityEngine.Assertions;
using Skyless.Assets.Code.Unity.Extensions.UI;
using UniRx;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using UnityEngine.UI;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Utilities;
using Candlelight.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IDpadNavPresenter : Interfaces.IPresenter
    {
        void Init(string hideShowItem, string allDpads);
        void ClearDisposables();
    }
}
