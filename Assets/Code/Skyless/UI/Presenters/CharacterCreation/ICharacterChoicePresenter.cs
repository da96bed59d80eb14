/*
 * A selectable choice card. Initialize fills it from a BranchPresentation with a description, an
 * icon, a parameterless click action and two bool flags, and ReturnBranch hands back an int for
 * the branch. A parent drives its state through Deselect, SelectedChoice, RemoveHighlight and
 * FinishAnimation.
 */
using System;
using Candlelight.UI;
using DG.Tweening;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Providers;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharacterCreation
{
    public interface ICharacterChoicePresenter : Interfaces.IPresenter
    {
        void Initialize(BranchPresentation item, string description, Action onClick, Sprite icon, bool history, bool ambitionOverride);
        void SetIcon(Sprite icon);
        Sprite ReturnIcon();
        int ReturnBranch();
        void Deselect();
        void SelectedChoice();
        void FinishAnimation();
        void RemoveHighlight();
        Button Button { get; set; }
        bool CurrentlySelected { get; }
        void OnScreenCheck();
        /// <summary>
        /// OnScreenCheck takes and returns nothing, so this bool is the only on-screen state a
        /// caller can read through the interface.
        /// </summary>
        bool OnScreen { get; }
    }
}
