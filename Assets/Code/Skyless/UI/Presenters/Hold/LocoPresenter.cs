/*
 * Holds the ship blueprint image and the rects of its equipment slots, and maps an item category
 * and slot type to the matching slot rect. The interface's Blueprint property reads and writes the
 * sprite of the BluePrint image.
 */
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public class LocoPresenter : Presenter, ILocoPresenter
    {
        public Image BluePrint;

        public RectTransform Weapon1;

        public RectTransform Weapon2;
        public RectTransform Scout;
        public RectTransform Bridge;
        public RectTransform Plating;
        public RectTransform Auxiliary;

        Sprite ILocoPresenter.Blueprint
        {
            get { return BluePrint.sprite; }
            set { BluePrint.sprite = value; }
        }

        /// <summary>
        /// Small and large weapons share the two weapon slots, Primary going to Weapon1 and
        /// Secondary to Weapon2. The other categories resolve only with Primary, and every other
        /// pairing returns null, so callers must handle null.
        /// </summary>
        public RectTransform GetSlotRect(Category cat,SlotType type)
        {
            if ((cat == Category.SmallWeapon || cat == Category.LargeWeapon) && type == SlotType.Primary)
            {
                return Weapon1;
            }

            if ((cat == Category.SmallWeapon || cat == Category.LargeWeapon) && type == SlotType.Secondary)
            {
                return Weapon2;
            }

            if (cat == Category.Scout && type == SlotType.Primary)
            {
                return Scout;

            }

            if (cat == Category.Bridge && type == SlotType.Primary)
            {
                return Bridge;

            } 
            if (cat == Category.Plating && type == SlotType.Primary)
            {
                return Plating;

            } 
            if (cat == Category.Auxiliary && type == SlotType.Primary)
            {
                return Auxiliary;

            }
            return null;
        }

        public override string PrefabPath
        {
            // Unlike the other presenters' paths, this one ends in a folder separator rather than
            // a prefab name.
            get { return "Prefabs/UI/Views/Ship Hold Images/"; }
        }
    }
}
