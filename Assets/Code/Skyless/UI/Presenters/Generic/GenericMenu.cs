/*
 * Sets a generic menu's title, optionally removes its background Image, and exposes the root and
 * button container RectTransforms through IGenericMenu so callers can add buttons.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class GenericMenu: Presenter, IGenericMenu
    {
        public override string PrefabPath => "Prefabs/UI/Views/Generic/GenericMenu";
        
        public TextMeshProUGUI Title;
        public Image ImageScript;

        public RectTransform ButtonContainer;

        /// <summary>
        /// When blockBackground is false, the background Image component is destroyed rather than
        /// disabled. A later Init with true cannot bring it back.
        /// </summary>
        public void Init(string title, bool blockBackground)
        {
            Title.text = title;

            if (!blockBackground && ImageScript != null)
            {
                Destroy(ImageScript);
            }
        }

        /// <summary>
        /// Container returns the inherited Trans, the menu's own root transform.
        /// </summary>
        RectTransform IGenericMenu.Container => Trans;

        RectTransform IGenericMenu.ButtonContainer => ButtonContainer;
    }
}
