/*
 * Presenter with no behaviour of its own beyond naming the prefab it is loaded from.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class ProspectPresenter : Presenter, IProspectPresenter
    {
        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Hold/ProspectPresenter"; }
        }
    }
}
