using Skyless.Assets.Code.Priderel.Framework.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Extensions;
using Skyless.Assets.Code.Skyless.Game.Models.Personas;
using Skyless.Assets.Code.Skyless.Game.Presenters.Providers;
using Skyless.Assets.Code.Skyless.Game.Skippers;
using Skyless.Assets.Code.Skyless.UI.Extensions;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Tooltip.Actions;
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
