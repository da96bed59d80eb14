/*
 * Interaction prompt. Show takes text and whether to show requirements, and SetText replaces the
 * text. Hide and the two UI-object calls control visibility, and SetLocked passes a locked flag.
 */
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Candlelight.UI;
using Skyless.Assets.Code.Skyless.UI.Providers;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    /// <summary>
    /// Not derived from Interfaces.IPresenter, so it cannot be used where an IPresenter is
    /// required.
    /// </summary>
    public interface IInteractionPromptPresenter
    {
        void Show(string content, bool showRequirements);
        void SetText(string content);
        void Hide();
        void HideInteractionUIObject();
        void ShowInteractionUIObject();
        void SetLocked(bool locked);
        RectTransform Trans();
        RectTransform RequirementRoot();
    }
}
