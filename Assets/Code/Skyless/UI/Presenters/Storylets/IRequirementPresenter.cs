/*
 * A requirement view with separate initialisers for normal display and for a modal, both taking a
 * QRequirementPresentation.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public interface IRequirementPresenter : IPresenter
    {
        void Initialize(QRequirementPresentation requirement);
        void InitializeForModal(QRequirementPresentation requirement);
        Button Button { get; set; }
    }
}
