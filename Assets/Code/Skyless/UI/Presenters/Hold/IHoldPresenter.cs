/*
 * The hold panel, an IPanelPresenter. Initialise takes the ship presentation and currency. Later
 * calls update the name, currency, hold and contraband occupancy, enhancements and fuel
 * efficiency. It exposes containers for the diagram, hold and prospects, plus a row prototype and
 * a HoldThingPresenter prototype.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Hold
{
    public interface IHoldPresenter : IPanelPresenter
    {
        void Initialise(PossessionPresentation shipPresentation, int currency);
        void UpdateName(PossessionPresentation shipPresentation);
        /// <summary>
        /// Current and max arrive as separate ints, so the presenter receives both raw values
        /// rather than a fraction.
        /// </summary>
        void SetOccupiedHold(int current, int max);
        void SetOccupiedContraband(int current, int max);
        void SetEnhancements(int quarters, int crew, int maxHull, int hull);
        void SetFuelEfficiency(float fuelEfficiency);
        void UpdateSovereigns(int currency);
        RectTransform GetDiagramContainer();
        RectTransform GetHoldContainer();
        RectTransform GetProspectContainer();
        
        Button JettisonButton { get;}
        Button SwitchButton { get; }
        Selectable[] ShipStats { get; }

        void StoreProspectToSelectGameObj(GameObject prospectToSelect);
        GameObject GetRowPrototype();
        /// <summary>
        /// Returns the concrete HoldThingPresenter type, not an interface.
        /// </summary>
        HoldThingPresenter GetThingPresenterPrototype();
        CanvasGroup CanvasGroup { get; set; }
    }
}
