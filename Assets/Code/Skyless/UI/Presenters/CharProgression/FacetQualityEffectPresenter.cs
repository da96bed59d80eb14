/*
 * Shows one quality effect as an icon with a numeric badge and a tooltip. Init sets the icon,
 * badge and circular frame, and builds the tooltip title from the quality name, a sign and the
 * level. The Value setter updates the badge on its own and hides it when the value is not
 * positive. MakeCircular and MakeSquare swap the mask and frame sprites as a pair.
 */
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.CharProgression
{
    public class FacetQualityEffectPresenter : Presenter, IFacetQualityEffectPresenter
    {
        #region Member Variables (BASE : Presenter)

        public Image Icon;
        public Sprite CircleMask;
        public Sprite CircleBorder;
        public Sprite SquareMask;
        public Sprite SquareBorder;
        public Image Mask;
        public Image Frame;
        public GameObject ValueCircle;
        public Text ValueText;

        #endregion

        #region Binding Methods / Event Listeners & Callback Functions (BASE  : Presenter)

        /// <summary>
        /// Backing store for Value; Init writes the badge text directly and does not set it.
        /// </summary>
        private int _value;

        public void Init(string iconName, string qualityName, string description, int level, bool setTo)
        {
            // The tooltip is first bound with only the description, then bound again below with a
            // title.
            Tooltip.Bind(gameObject, description);
            Icon.sprite = ImageHelper.GetIcon(iconName, IconSize.Small);

            ValueCircle.SetActive(true);
            ValueText.text = level.ToString();

            MakeCircular();

            // Example: quality "Iron" at level 3 gives the title "Iron +3", and with setTo it
            // gives "Iron 3".
            var effectValueSign = level > 0 ? " +" : " -";

            if (setTo)
                effectValueSign = " ";
                
            Tooltip.Bind(gameObject, qualityName + effectValueSign + level, description);
        }

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/CharacterProgression/FacetQualityEffect"; }
        }

        #endregion

        #region Public Methods

        public int Value
        {
            get
            {
                return _value;
            }
            set
            {
                // The badge is hidden for zero or negative values, though its text is still
                // updated.
                ValueCircle.SetActive(value > 0);
                ValueText.text = value.ToString();
                _value = value;
            }
        }

        public void MakeCircular()
        {
            Mask.sprite = CircleMask;
            Frame.sprite = CircleBorder;
        }

        public void MakeSquare()
        {
            Mask.sprite = SquareMask;
            Frame.sprite = SquareBorder;
        }

        #endregion
    }
}
