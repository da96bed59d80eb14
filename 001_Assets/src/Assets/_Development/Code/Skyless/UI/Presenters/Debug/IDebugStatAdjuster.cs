using UniRx;
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;
using System;
using UnityEngine.Assertions;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Candlelight.UI;
using Platform.Exceptions;
using Skyless.Assets.Code.Skyless.Data.Banks;
using Priderel.Presentation.PresentationData;
using Platform.Properties;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.Services.Debug;
using TMPro;
using Skyless.Assets.Code.Skyless.UI.Services.TitleScreen;
using Priderel.Presentation.Data;
using static Skyless.Game.Data.SkylessCharacter.SkylessCharacterXListener.QualitiesQuery.QualitiesQueryState;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public interface IDebugStatAdjuster : Interfaces.IPresenter
    {
        int GetLevelWanted();
        void Initialize(string qualityName);
        Action Set { set; }
        Action Max{ set; }
    }
}
