/*
 * Profile view that shows the player's name, avatar and four status values, and lets code reach
 * its containers and canvas group through IProfilePresenter. Init writes everything in one pass,
 * handing each possession presentation to its StatusWithNumber through Setup.
 */
using TMPro;
using UnityEngine;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using UnityEngine.UI;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Qualities;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Profile
{
    public class ProfilePresenter : Presenter, IProfilePresenter
    {
        public TextMeshProUGUI Name;
        public RawImage Avatar;
        public StatusWithNumber Iron;
        public StatusWithNumber Hearts;
        public StatusWithNumber Mirrors;
        public StatusWithNumber Veils;

        public RectTransform StatsLeft;
        public RectTransform StatsRight;
        public RectTransform CategoriesContainer;
        public CanvasGroup CanvasGroup;

        CanvasGroup IProfilePresenter.CanvasGroup
        {
            get => CanvasGroup;
            set => CanvasGroup = value;
        }

        /// <summary>
        /// The setters let callers replace which StatusWithNumber component the interface reports;
        /// Init writes to whatever the fields hold at the time it runs.
        /// </summary>
        StatusWithNumber IProfilePresenter.Iron { get => Iron; set => Iron = value; }
        StatusWithNumber IProfilePresenter.Hearts { get => Hearts; set => Hearts = value; }
        StatusWithNumber IProfilePresenter.Mirrors { get => Mirrors; set => Mirrors = value; }
        StatusWithNumber IProfilePresenter.Veils { get => Veils; set => Veils = value; }
        RectTransform IProfilePresenter.CategoriesContainer => CategoriesContainer;

        public void Init(string name, Texture2D avatar, PossessionPresentation iron, PossessionPresentation hearts, PossessionPresentation mirrors, PossessionPresentation veils)
        {
            Name.text = name;
            Iron.Setup(iron);
            Hearts.Setup(hearts);
            Mirrors.Setup(mirrors);
            Veils.Setup(veils);
            // A null avatar leaves whatever texture the RawImage already has, such as one assigned
            // in the prefab.
            if (avatar != null)
            {
                Avatar.texture = avatar;
            }
        }        
        
        public override string PrefabPath => "Prefabs/UI/Views/Profile/Profile";
    }
}
