/*
 * Bazaar list item built from a prospect presentation and a bargain presentation, its parent
 * IBazaarPresenter, two prospect flags, and a click callback. It also exposes a settable button, a
 * write-only disabled flag, selection state, an item id and a requirement modal.
 */
using System;
using DG.Tweening;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UIExtensions = UnityEngine.UI.Extensions;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Enums;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Bazaar
{
    public interface IBazaarItemPresenter : IPresenter
    {
        /// <summary>
        /// The click callback receives the parent presenter, the prospect and this item, so the
        /// handler can tell which row was chosen.
        /// </summary>
        void Initialize(ProspectPresentation prospect, BargainPresentation bargain,
            IBazaarPresenter bazaarPres, bool isProspect, bool isProspectEnd,
            Action<IBazaarPresenter, ProspectPresentation, IBazaarItemPresenter> onProspectClick);

        int ReturnBazaarItemId();

        Button Button { get; set; }

        /// <summary>
        /// Write-only: the disabled state can be set but not read back through this interface.
        /// </summary>
        bool IsDisabled { set; }

        bool CurrentlySelected { get; }

        void DisplayRequirementModal();
    }
}
