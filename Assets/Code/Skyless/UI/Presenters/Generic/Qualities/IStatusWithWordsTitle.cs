/*
 * Sets up a status display from a possession presentation, with an optional forced level
 * description, and exposes its Button for navigation wiring.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities
{
    public interface IStatusWithWordsTitle : IPresenter
    {
        void Setup(PossessionPresentation presentation, bool forceLevelDescription = false);
        Button Button { get; set; }
    }
}
