/*
 * Bar display. Initialise takes main, up and down Colors, and SetValue then takes a new fill
 * amount as a float.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using DG.Tweening;
using Candlelight.UI;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Priderel.Interfaces.Enums;
using TMPro;
using Skyless.Assets.Code.Skyless.UI.Controllers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Does not extend Interfaces.IPresenter, so it cannot be passed where an IPresenter is
    /// expected.
    /// </summary>
    public interface IDynamicBarPresenter
    {
        void SetValue(float newFillAmount);
        void Initialise(Color main, Color up, Color down);
    }
}
