/*
 * A menu button that differs from MenuButtonPresenter only in the prefab it loads, the footer
 * button view.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Buttons
{
    public class FooterButtonPresenter : MenuButtonPresenter, IFooterButtonPresenter
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/Buttons/FooterButton";
    }
}
