using System;
using Priderel.Core.Provider.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Toolbar;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UIExtensions = UnityEngine.UI.Extensions;
using Skyless.Assets.Code.Skyless.UI.FormatTemplates;
using Priderel.Core;
using UnityEngine.EventSystems;
using Skyless.Assets.Code.Skyless.UI.UserInput;
using JetBrains.Annotations;
using Skyless.Assets.Code.Skyless.UI.Presenters.HUD;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IPresenter : IDisposable
    {
        string PrefabPath { get; }
        void SetActive(bool active);
        void Destroy();
        void HandleActivation(Button randomBtn);
        void HandleActivation(Button randomBtn, ICharacterCreationPresenter charPres);
        bool GetActive();

        RectTransform Trans { get; }
    }
}
