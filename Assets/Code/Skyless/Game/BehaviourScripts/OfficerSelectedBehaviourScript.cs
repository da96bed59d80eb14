/*
 * Passes the storylet id of the officer this selectable belongs to into OfficersController on
 * select, finding the OfficerPossessionPresenter on this object or a parent, and writes 0 on
 * deselect; with no Controller, or no presenter, nothing is sent.
 */
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Skyless.Assets.Code.Skyless.Game.BehaviourScripts
{
    // On an officer's button: while it is selected (gamepad), the officers panel knows which officer's storylet to open.
    public class OfficerSelectedBehaviourScript : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public OfficersController Controller;

        public void OnSelect(BaseEventData eventData)
        {
            var officer = GetComponentInParent<OfficerPossessionPresenter>();
            if (Controller != null && officer != null)
            {
                Controller.SetSelectedOfficerStoryletId(officer.StoryletId);
            }
        }

        public void OnDeselect(BaseEventData eventData)
        {
            if (Controller != null)
            {
                // Deselect writes 0 whichever officer was selected. Moving to another officer's
                // button still leaves that officer's id in place, because the event system
                // deselects the old object before it selects the new one.
                Controller.SetSelectedOfficerStoryletId(0);
            }
        }
    }
}
