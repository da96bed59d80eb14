/*
 * Base contract for UI presenters: a prefab path, activation state, destruction, and a
 * RectTransform, all disposable. Destroy and Dispose are separate members, so each implementer
 * defines both. HandleActivation has a second overload that also takes an
 * ICharacterCreationPresenter.
 */
using System;
using Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UIExtensions = UnityEngine.UI.Extensions;
using Priderel.Core;
using UnityEngine.EventSystems;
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
