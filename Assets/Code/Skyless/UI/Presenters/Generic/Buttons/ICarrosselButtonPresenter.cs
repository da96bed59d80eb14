/*
 * Carousel tab button. It exposes a settable Button, a Unit stream of clicks, and MarkSelected to
 * set its selected flag. ICharacterCreationPresenter.AddPanel returns one of these per stage.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using DG.Tweening;
using UnityEngine.Extensions;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UniRx;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using TMPro;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons
{
    public interface ICarrosselButtonPresenter : Interfaces.IPresenter
    {
        Button Button { get; set; }
        IObservable<Unit> WhenClickButton { get; }
        void MarkSelected(bool isSelected); 
    }   
}
