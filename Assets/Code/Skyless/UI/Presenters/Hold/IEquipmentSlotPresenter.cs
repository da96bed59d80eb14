/*
 * An equipment slot bound to a Slot and game state. It can hold an IEquipmentPresenter, be
 * highlighted or made interactable, and switch a selection mode on for a given IEquipment and off
 * again.
 */
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IEquipmentSlotPresenter : IPresenter
    {
        IEquipmentPresenter SlottedEquipment { get; }
        Slot Slot { get; }
        void Init(Slot slot, bool viewingInShipyard, IGameState gameState);
        void Interactable(bool interactive);
        RectTransform QualityContainer { get; }
        void AddEquipment(IEquipmentPresenter equipment);
        void Highlight();
        Button Button { get; set; }
        /// <summary>
        /// Gives the slot its HoldController separately from Init, which takes only the shipyard
        /// flag and game state.
        /// </summary>
        void HoldInit(HoldController holdController);
        void EquipmentSlotSelectionOn(IEquipment equipment);
        void EquipmentSlotSelectionOff();
    }
}
