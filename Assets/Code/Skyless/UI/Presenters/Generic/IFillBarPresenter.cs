/*
 * Fill bar. SetupIncrement takes a hold count, an occupied level and a label string, and Level is
 * write-only.
 */
using Candlelight.UI;
using UnityEngine;
using DG.Tweening;
using Priderel.Interfaces.Enums;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UniRx;
using Skyless.Assets.Code.Skyless.UI.Controllers;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public interface IFillBarPresenter : Interfaces.IPresenter
    {
        void SetupIncrement(int hold, int occupiedHoldLevel, string holdText);
        int Level { set; }
    }
}
