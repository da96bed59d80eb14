/*
 * Debug editor for one quality. Initialize takes its name, and GetLevelWanted returns the entered
 * int. Set and Max are write-only Action properties through which the caller installs handlers.
 */
using UniRx;
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;
using System;
using UnityEngine.Assertions;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Candlelight.UI;
using Priderel.Presentation.PresentationData;
using Priderel.Core;
using TMPro;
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
