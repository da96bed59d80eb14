/*
 * Fills one journal objective row from a possession presentation. It shows the level description,
 * and swaps the bullet for the tick sprite only when the quest is completed, otherwise leaving the
 * prefab's bullet as is.
 */
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Journal
{
    public class ObjectivePresenter : Presenter, IObjectivePresenter
    {
        public Image Bullet;
        public TextMeshProUGUI Text;

        public Sprite TickSprite;
        
        public void Init(PossessionPresentation presentation)
        {
            Text.text = presentation.LevelDescriptionOnly;

            if (presentation.QuestCompleted)
            {
                Bullet.sprite = TickSprite;
            }
        }

        public override string PrefabPath
        {
            get
            {
                return  "Prefabs/UI/Views/Journal/ObjectivePresenter";
            }
        }
    }
}
