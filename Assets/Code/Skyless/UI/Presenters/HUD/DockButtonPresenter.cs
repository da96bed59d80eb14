/*
 * Minimal HUD dock-button presenter that adds one Text field and its prefab path to the Presenter
 * base, with no behaviour of its own.
 */
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
    public class DockButtonPresenter : Presenter, IDockButtonPresenter
    {
        public Text text;

        public override string PrefabPath { get { return "Prefabs/UI/Views/HUD/DockButton"; } }
    }
}
