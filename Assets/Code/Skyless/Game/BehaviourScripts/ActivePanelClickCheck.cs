/*
 * Forwards pointer clicks to the controller service only while the panel's CanvasGroup is fully
 * opaque, and sends the MainPanel flag along with each click. Update keeps raycast blocking
 * matched to alpha, so a fully faded panel stops catching clicks. The drag, enter and exit
 * handlers are empty.
 */
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.BehaviourScripts
{
    public class ActivePanelClickCheck : MonoBehaviour, IPointerClickHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [Inject]
        private IControllerService _controllerService;
        [Inject]
        private IUIDirector _director;

        public CanvasGroup CanvasGroup;

        public bool MainPanel;
        public void OnPointerClick(PointerEventData eventData)
        {
            if (CanvasGroup == null)
            {
                // With no group assigned, the director's main panel group is adopted and kept, so
                // later clicks and Update also use it.
                CanvasGroup = _director.MainPanelCanvasGrp;
            }

            // A panel that is still fading (for example alpha 0.6) swallows the click without
            // activating anything.
            if (CanvasGroup.alpha < 1)
            {
                return;
            }

            _controllerService.ActivateOnClick(MainPanel);
        }
        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }
        private void Update()
        {
            if (CanvasGroup != null)
            {
                // Until a group is assigned, either in the inspector or by the first click, this
                // check does nothing.
                if (CanvasGroup.alpha <= 0 && CanvasGroup.blocksRaycasts)
                {
                    CanvasGroup.blocksRaycasts = false;
                }
                else if (CanvasGroup.alpha > 0 && CanvasGroup.blocksRaycasts == false)
                {
                    CanvasGroup.blocksRaycasts = true;
                }
            }
        }
    }
}
