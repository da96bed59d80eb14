/*
 * Drives an on-screen interaction prompt through Animator bool parameters. Show sets the text,
 * raises "Visible" and switches the requirements root on or off. Hide lowers "Visible" so the
 * animator controls the fade. The two *InteractionUIObject methods activate or deactivate the
 * whole GameObject at once, with no animation.
 */
using UnityEngine;
using Candlelight.UI;
using System.Collections.Generic;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class InteractionPromptPresenter : MonoBehaviour, IInteractionPromptPresenter
    {

        public HyperText Title;
        public Animator Animator;

        public Vector2 Offset;

        /// <summary>
        /// These strings must match the parameter names in the prompt's Animator controller, or
        /// SetBool has no effect.
        /// </summary>
        private const string _visibleAnimProp = "Visible";
        private const string _lockedAnimProp = "Locked";

        private RectTransform _trans;

        public RectTransform RequirementRootTransform;
        private List<GameObject> _spawnedQualities = new List<GameObject>();

        /// <summary>
        /// Looks up the RectTransform on the first call and reuses the cached one afterwards.
        /// </summary>
        public RectTransform Trans()
        {
            return _trans ?? (_trans = GetComponent<RectTransform>());
        }

        public void SetLocked(bool locked)
        {
            Animator.SetBool(_lockedAnimProp, locked);
        }

        public void Show(string content, bool showRequirements)
        {
            SetText(content);
            SetPositionAndFade();

            RequirementRootTransform.gameObject.SetActive(showRequirements);
        }

        /// <summary>
        /// Destroys each tracked object and then empties the list, so a second call has nothing
        /// left to destroy.
        /// </summary>
        public void RemoveOldQualities()
        {
            foreach (var quality in _spawnedQualities)
            {
                Destroy(quality);
            }
            _spawnedQualities.Clear();
        }

        public void SetText(string content)
        {
            Title.text = content;
        }

        private void SetPositionAndFade()
        {
            Animator.SetBool(_visibleAnimProp, true);
        }

        /// <summary>
        /// Only clears the animator flag; the GameObject stays active, unlike
        /// HideInteractionUIObject.
        /// </summary>
        public void Hide()
        {
            Animator.SetBool(_visibleAnimProp, false);
        }

        public void HideInteractionUIObject()
        {
            this.gameObject.SetActive(false);
        }

        public void ShowInteractionUIObject()
        {
            this.gameObject.SetActive(true);
        }

        public RectTransform RequirementRoot()
        {
            return RequirementRootTransform;
        }
    }
}
