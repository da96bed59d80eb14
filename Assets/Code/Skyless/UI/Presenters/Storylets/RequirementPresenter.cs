/*
 * Draws one requirement icon for a storylet. Both initializers show the contraband marker, hide
 * the value badge, load the icon and pick a circle or square frame from nature and category. Both
 * also disable the button when the requirement is locked and otherwise raise the MeetsRequirement
 * animator flag. Initialize binds a tooltip to the whole object, while InitializeForModal instead
 * initializes the glow script. Value keeps the badge and its text in step with the stored number.
 */
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
	public class RequirementPresenter : Presenter, IRequirementPresenter
	{
	    private int _value;
	    public Animator RequirementAnimator;
	    public Sprite CircleMask;
        public Sprite CircleBorder;
        public Sprite SquareMask;
        public Sprite SquareBorder;
        public Image Mask;
        public Image Frame;
        public Image Icon;
        public Button Button;
        public GameObject ValueCircle;
        public Text ValueText;
        public Image ContrabandIcon;
        public SelectedObjGlowBehaviour GlowScript;

        /// <summary>
        /// Disabled holds no state of its own and is the inverse of Button.interactable, so it
        /// reflects changes made to the button elsewhere.
        /// </summary>
        public bool Disabled
		{
		    get { return !Button.interactable; }
            set { Button.interactable = !value;  }
		}

        public int Value
        {
            get { return _value; }
            set
            {
                // The badge appears only for positive values, but the text is always updated. For
                // example, Value = 0 hides the circle and still sets the text to "0".
                ValueCircle.SetActive(value > 0);
                ValueText.text = value.ToString();
                _value = value;
            }
        }

        /// <summary>
        /// This passes through to the public Button field. Replacing it through the interface
        /// changes the button that Disabled reads and writes.
        /// </summary>
        Button IRequirementPresenter.Button
        {
            get { return Button; }
            set { Button = value; }
        }

        public override string PrefabPath {
			get { return "Prefabs/UI/Views/Storylet/Requirement"; }
		}

	    public void Initialize(QRequirementPresentation requirement)
	    {
            ContrabandIcon.gameObject.SetActive(requirement.Category == Category.Contraband);
            // The badge starts hidden, and only a later Value above zero shows it.
            ValueCircle.SetActive(false);
	        Icon.sprite = ImageHelper.GetIcon(requirement.ImageName, IconSize.Small);
	        

	        // Status gets the circle and Goods or Contraband things get the square. These two
	        // branches cannot both run, and any other requirement keeps the prefab's sprites.
	        if (requirement.Nature == Nature.Status) MakeCircular();
	        if (requirement.Nature == Nature.Thing)
	            if (requirement.Category == Category.Goods || requirement.Category == Category.Contraband) MakeSquare();

	        Tooltip.Bind(gameObject, string.Empty, requirement.Tooltip);

	        Disabled = requirement.IsLocked;
            // A locked requirement leaves the animator flag untouched.
            if(!Disabled)
                RequirementAnimator.SetBool("MeetsRequirement", true);
        }

        public void InitializeForModal(QRequirementPresentation requirement)
        {
            ContrabandIcon.gameObject.SetActive(requirement.Category == Category.Contraband);
            ValueCircle.SetActive(false);
            Icon.sprite = ImageHelper.GetIcon(requirement.ImageName, IconSize.Small);
           
            if (requirement.Nature == Nature.Status) MakeCircular();
            if (requirement.Nature == Nature.Thing)
                if (requirement.Category == Category.Goods || requirement.Category == Category.Contraband) MakeSquare();

            Disabled = requirement.IsLocked;
            if(!Disabled)
                RequirementAnimator.SetBool("MeetsRequirement", true);
            // Unlike Initialize, the modal variant binds no tooltip.
            GlowScript.Init(false, false);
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
    }
}
