/*
 * Presenter that exposes its Container to interface callers as the quality container and names the
 * prefab it is loaded from.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class SlotPresenter : Presenter, ISlotPresenter
    {
        public RectTransform Container;

        RectTransform ISlotPresenter.QualityContainer => Container;

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Hold/SlotPresenter"; }
        }
    }
}
