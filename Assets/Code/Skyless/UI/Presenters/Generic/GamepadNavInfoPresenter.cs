/*
 * Shows a gamepad control legend whose prompt objects are switched on by Init, and sizes its two
 * layout columns from the panel's width. Init raises _adjustUISize, and each LateUpdate that sees
 * it calls AdjustUiPosition once. ReadyToAdjust raises _resetAdjust instead, and LateUpdate turns
 * that into an adjustment on the following frame. The explicit IGamepadNavInfoPresenter properties
 * read and write the same public fields the Inspector fills, so outside code and the prefab share
 * one set of references.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine.UI;
using Candlelight.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class GamepadNavInfoPresenter : Presenter, IGamepadNavInfoPresenter
    {
        public RectTransform ElementRectTransform;

        public HorizontalLayoutGroup HorizontalGroup;

        /// <summary>
        /// The two column spacers whose minWidth AdjustUiPosition rewrites; every width set in the
        /// prefab is replaced on each adjustment.
        /// </summary>
        public LayoutElement LeftElement;
        public LayoutElement RightElement;
        public GameObject UpdownNav;
        public GameObject LeftrightNav;
        public GameObject AllDirNav;
        public GameObject Select;
        public GameObject Jettison;
        public GameObject MoreInfo;
        public GameObject Back;
        public GameObject Load;
        public GameObject Delete;
        public GameObject TitleScreenNav;
        public GameObject Quantity;
        public HyperText SelectText;
        public HyperText MoreInfoText;
        public HyperText BackText;

        GameObject IGamepadNavInfoPresenter.SelectObj
        {
            get
            {
                return Select;
            }
            set
            {
                Select = value;
            }
        }

        GameObject IGamepadNavInfoPresenter.BackObj
        {
            get
            {
                return Back;
            }
            set
            {
                Back = value;
            }
        }

        /// <summary>
        /// The interface's InfoObj reads and writes the Jettison field, not MoreInfo.
        /// </summary>
        GameObject IGamepadNavInfoPresenter.InfoObj
        {
            get
            {
                return Jettison;
            }
            set
            {
                Jettison = value;
            }
        }

        GameObject IGamepadNavInfoPresenter.Quantity
        {
            get
            {
                return Quantity;
            }
            set
            {
                Quantity = value;
            }
        }

        HyperText IGamepadNavInfoPresenter.SelectText
        {
            get
            {
                return SelectText;
            }
            set
            {
                SelectText = value;
            }
        }

        HyperText IGamepadNavInfoPresenter.MoreInfoText
        {
            get
            {
                return MoreInfoText;
            }
            set
            {
                MoreInfoText = value;
            }
        }

        HyperText IGamepadNavInfoPresenter.BackText
        {
            get
            {
                return BackText;
            }
            set
            {
                BackText = value;
            }
        }

        /// <summary>
        /// _adjustUISize asks for a resize on the next LateUpdate; _resetAdjust asks for one on the
        /// LateUpdate after that.
        /// </summary>
        bool _adjustUISize;
        bool _resetAdjust;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/GamepadNavInfo";

        /// <summary>
        /// Only switches prompts on: a false flag leaves the object as it already is, and a missing
        /// reference skips that prompt. Both flags are cleared first so a pending request from an
        /// earlier call cannot fire early.
        /// </summary>
        public void Init(bool updown, bool leftright, bool alldirections, bool select, bool moreinfo, bool back, bool jettison, bool titleScreen)
        {
            _adjustUISize = false;
            _resetAdjust = false;

            if (updown && UpdownNav != null)
            {
                UpdownNav.SetActive(true);
            }

            if (leftright && LeftrightNav != null)
            {
                LeftrightNav.SetActive(true);
            }

            if (alldirections && AllDirNav != null)
            {
                AllDirNav.SetActive(true);
            }

            if (select && Select != null)
            {
                Select.SetActive(true);
            }

            if (jettison && Jettison != null)
            {
                Jettison.SetActive(true);
            }

            if (moreinfo && MoreInfo != null)
            {
                MoreInfo.SetActive(true);
            }

            if (back && Back != null)
            {
                Back.SetActive(true);
            }

            if (titleScreen && TitleScreenNav != null)
            {
                TitleScreenNav.SetActive(true);
            }

            // Raised last, so the first LateUpdate after Init resizes the columns.
            _adjustUISize = true;
        }

        public void ToggleQuantity(bool visible)
        {
            // Skips the toggle when no Quantity object is assigned or it has been destroyed.
            if (Quantity != null && !Quantity.Equals(null))
            {
                Quantity.SetActive(visible);
            }
        }

        /// <summary>
        /// Defers the resize by one frame: this LateUpdate sees _resetAdjust and raises
        /// _adjustUISize, and the next LateUpdate runs AdjustUiPosition.
        /// </summary>
        public void ReadyToAdjust()
        {
            _resetAdjust = true;
        }

        /// <summary>
        /// Splits the panel width one quarter to three quarters, less 45 on the right. For width
        /// 800: splitSize is 200, left minWidth is 200, right minWidth is 600 - 45 = 555. Clearing
        /// the flag first means it runs once per request, not every frame.
        /// </summary>
        public void AdjustUiPosition()
        {
            _adjustUISize = false;

            float width = ElementRectTransform.sizeDelta.x;
            float splitSize = width / 4.0f; // 1/4 left alignment, 3/4 right alignment
            LeftElement.minWidth = splitSize;
            RightElement.minWidth = splitSize * 3 - 45;
        }

        /// <summary>
        /// The adjustment is checked before the reset flag, so a reset seen in this frame becomes
        /// an adjustment in the next frame, never in this one.
        /// </summary>
        void LateUpdate()
        {
            if (_adjustUISize)
            {
                AdjustUiPosition();
            }

            if (_resetAdjust)
            {
                _adjustUISize = true;
                _resetAdjust = false;
            }
        }
    }
}
