/*
 * Shows one journal quest entry: icon, name, token-formatted description and a collapsible task
 * container. Init sets the content and the starting expansion. Header clicks are exposed through
 * the interface so a caller can call Toggle. Every expansion change also sets the animator's
 * "Expanded" bool to match _expanded.
 */
using System;
using Priderel.Core;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.BehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Journal
{
    public class QuestPresenter : Presenter, IQuestPresenter
    {
        public Button HeaderButton;
        public Image Icon;
        public TextMeshProUGUI Name;
        public TextMeshProUGUI Description;
        public RectTransform TaskContainer;

        public Animator Animator;
        bool _expanded;
        
        static string ANIM_EXPANDED = "Expanded";

        Button IQuestPresenter.Button
        {
            get { return HeaderButton; }
            set
            {
                HeaderButton = value;
            }
        }

        RectTransform IQuestPresenter.SubtaskContainer
        {
            get { return TaskContainer; }
        }

        public SelectedObjGlowBehaviour GlowScript;

        public void Init(PossessionPresentation quest, bool expanded, Character character, IStoryFormatter formatter)
        {
            Icon.sprite = ImageHelper.GetIcon(quest.ImageName, IconSize.Small);
            if (quest.QuestCompleted)
            {
                // Completed quests get " (completed)" appended to their name.
                Name.text = quest.Name + " (completed)";
            }
            else
            {
                Name.text = quest.Name;
            }
            
            // Joins the description and the level text as "description level." before token
            // replacement, so tokens in either part get replaced.
            Description.text = quest.Description + " " 
                + quest.LevelDescriptionOnly + ".";
            Description.text = formatter.ReplaceAllTokens(Description.text, character);

            _expanded = expanded;

            // Only the collapsed case changes visibility, so an expanded start relies on the
            // prefab having both objects active.
            if (!_expanded)
            {
                Description.gameObject.SetActive(false);
                TaskContainer.gameObject.SetActive(false);
            }

            Animator.SetBool(ANIM_EXPANDED, _expanded);
            
            GlowScript.Init(false, false);
        }

        bool IQuestPresenter.Expanded
        {
            get { return _expanded; }
        }

        IObservable<Unit> IQuestPresenter.OnClickHeader
        {
            get { return HeaderButton.OnClickAsObservable(); }
        }

        /// <summary>
        /// Flips expansion, shows or hides the description and tasks together, then syncs the
        /// animator bool.
        /// </summary>
        public void Toggle()
        {
            if (_expanded)
            {
                _expanded = false;
                Description.gameObject.SetActive(false);
                TaskContainer.gameObject.SetActive(false);
            }
            else
            {
                _expanded = true;
                Description.gameObject.SetActive(true);
                TaskContainer.gameObject.SetActive(true);
            }

            Animator.SetBool(ANIM_EXPANDED, _expanded);
        }

        public override string PrefabPath
        {
            get
            {
                return "Prefabs/UI/Views/Journal/QuestPresenter";
            }
        }
    }
}
