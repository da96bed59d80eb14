/*
 * Shows or hides the Glow image by setting its alpha to 1 or 0 as the event system selects and
 * deselects this object; Init sets the starting state and an optional always-on mode.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.Game.BehaviourScripts
{
    public class SelectedObjGlowBehaviour : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public Image Glow;

        private bool _alwaysOn;

        public void Init(bool glowing, bool alwaysOn = false)
        {
            _alwaysOn = alwaysOn;
            SetGlow(glowing || alwaysOn);
        }

        public void OnSelect(BaseEventData eventData)
        {
            SetGlow(true);
        }

        public void OnDeselect(BaseEventData eventData)
        {
            // With alwaysOn set, deselecting leaves the glow lit, so Init(false, true) glows from
            // the start and stays lit.
            SetGlow(_alwaysOn);
        }

        private void SetGlow(bool on)
        {
            if (Glow == null)
            {
                return;
            }
            // Color is a struct, so the copy is changed and then written back; only alpha changes,
            // and the image keeps its tint.
            var colour = Glow.color;
            colour.a = on ? 1f : 0f;
            Glow.color = colour;
        }
    }
}
