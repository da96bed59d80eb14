/*
 * The profile view. Init takes the name, the avatar texture and four possession presentations, one
 * each for Iron, Hearts, Mirrors and Veils, matching the four settable StatusWithNumber
 * properties. It also exposes a categories container and a canvas group.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Profile
{
    public interface IProfilePresenter : IPresenter
    {
        void Init(string name, Texture2D avatar, PossessionPresentation iron, PossessionPresentation hearts, PossessionPresentation mirrors, PossessionPresentation veils);
        RectTransform CategoriesContainer { get; }
        StatusWithNumber Iron { get; set; }
        StatusWithNumber Hearts { get; set; }
        StatusWithNumber Mirrors { get; set; }
        StatusWithNumber Veils { get; set; }
        CanvasGroup CanvasGroup { get; set; }
    }
}
