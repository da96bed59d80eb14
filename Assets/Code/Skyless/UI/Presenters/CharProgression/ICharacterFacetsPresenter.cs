/*
 * Facet slot presenter with two inits, one taking a level and an availability flag and one taking
 * a possession presentation, plus a settable button and hover flag.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UIExtensions = UnityEngine.UI.Extensions;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public interface ICharacterFacetsPresenter : IPresenter
    {
        void Init(int level, bool available);
        void Init(PossessionPresentation presentation);

        Button Button { get; set; }
        bool HasHover { get; set; }
    }
}
