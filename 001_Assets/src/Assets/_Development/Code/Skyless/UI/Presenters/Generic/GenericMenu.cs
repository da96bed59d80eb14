using Skyless.Assets.Code.Skyless.Data.Banks;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Environments;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons;
using Skyless.Assets.Code.Skyless.UI.Presenters.Interstitial.Embeds;
using Skyless.Assets.Code.Skyless.UI.Services;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Unity.Extensions.ByTag;
using Skyless.Assets.Code.Unity.Extensions.UI;
using Skyless.Assets.Code.Unity.Services.Audio;
using Skyless.Game.Data.SkylessCharacter;

using UniRx;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Platform.ByTag;
using TMPro;
using Skyless.Assets.Code.Skyless.Utilities.TMPro;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.Extensions;
using Skyless.Assets.Code.Unity.Extensions.Audio;
using Skyless.Assets.Code.Skyless.UI.Services.PSE;
using Skyless.Assets.Code.Skyless.UI.Presenters.Death;
using Skyless.Assets.Code.Unity.Extensions.TMPro;
using Skyless.Assets.Code.Unity.Extensions.RewiredPlayer;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic {
    public interface IGenericMenu : Interfaces.IPresenter {
        void Init(string title, bool blockBackground);
        RectTransform Container { get; }
        RectTransform ButtonContainer { get; }
    }    
}
