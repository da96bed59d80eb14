using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Data.Rewired;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Platform.ByTag;
using Skyless.Assets.Code.Unity.Extensions.Audio;
using Skyless.Assets.Code.Skyless.UI.Presenters.Interstitial.Embeds;
using Skyless.Assets.Code.Unity.Extensions.UI.Images;
using DG.Tweening;
using UnityEngine.Extensions;
using Platform.Exceptions;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Skyless.Game.BranchingStorylets.Staging;
using UniRx;
using Skyless.Assets.Code.Unity.Extensions.RewiredPlayer;
using Skyless.Assets.Code.Unity.Extensions.ByTag;
using Skyless.Assets.Code.Skyless.Game.Facades;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using Skyless.Assets.Code.Skyless.UI.Services.Binding;
using Priderel.Presentation.Data;
using TMPro;
using Skyless.Assets.Code.Skyless.Utilities.TMPro;
using Skyless.Assets.Code.Skyless.UI.Services.Debug;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons
{
    public interface ICarrosselButtonPresenter : Interfaces.IPresenter
    {
        Button Button { get; set; }
        IObservable<Unit> WhenClickButton { get; }
        void MarkSelected(bool isSelected); 
    }   
}
