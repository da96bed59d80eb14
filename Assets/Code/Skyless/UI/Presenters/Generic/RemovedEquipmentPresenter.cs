/*
 * Sets the icon sprite and name label of a removed-equipment row; Init has no other side effects
 * and can be called again to overwrite both.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class RemovedEquipmentPresenter : Presenter, IRemovedEquipmentPresenter
    {
        public TextMeshProUGUI Name;
        public Image Icon;

        public void Init(Sprite icon, string qualityName)
        {
            Icon.sprite = icon;
            Name.text = qualityName;
        }

        public override string PrefabPath => "Prefabs/UI/Views/Generic/RemovedEquipment";
    }
}
