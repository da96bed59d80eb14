/*
 * Gives the shared scroll-panel behaviour the full main-panel prefab path.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class MainPanelScrollPanelPresenter : ScrollPanelPresenter, IMainPanelScrollPanelPresenter
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/Panel-FullMain";
    }
}
