/*
 * Interaction prompt: show text, optionally with requirement presentations, hide, lock, and update
 * text. Hide and Show are members separate from hiding or showing the prompt's UI object.
 */
using System.Collections.Generic;
using Priderel.Presentation.PresentationData;

namespace Skyless.Assets.Code.Skyless.UI.Interfaces
{
    public interface IInteractionPrompt
    {
        void Show(string content);
        void Show(string content, List<PossessionPresentation> requirementPresentations);
        void Hide();
        void HideInteractionPromptUIObject();
        void ShowInteractionPromptUIObject();
        void Init();
        void SetLocked(bool locked);
        void UpdateText(string text);
    }
}
