/*
 * Builds the end-of-storylet log entry from an event and its result messages. It fills in the
 * title and description, then sorts the quality results into quest, objective, headline and
 * standard child presenters made by injected factories. Non-quality messages become bullet lines
 * in one text block. Quest presenters are kept in a list so that objectives, which are handled
 * after every quest, can be attached to their parent quest. After Initialize has run, ReturnHeight
 * rebuilds the layout and measures the result, and the Animator plays the fade and log states.
 */
namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets {
    using System.Collections.Generic;
    using System.Linq;

    using Candlelight.UI;

    using global::Priderel.Core.DataInterfaces;
    using global::Priderel.Interfaces.Enums;
    using global::Priderel.Interfaces.PresentationInterfaces;
    using global::Priderel.Presentation.Enums;
    using global::Priderel.Presentation.Interfaces;
    using global::Priderel.Presentation.PresentationData;
    using global::Priderel.Presentation.PresentationData.ResultMessages;

    using global::Skyless.Assets.Code.Skyless.Game.Services;
    using global::Skyless.Assets.Code.Skyless.UI.BaseClasses;
    using global::Skyless.Assets.Code.Skyless.UI.Interfaces;

    using TMPro;

    using UnityEngine;
    using UnityEngine.UI;

    using Zenject;

    public class StoryletEndPresenter : Presenter, IStoryletEndPresenter {
        /// <summary>
        /// Prefix put in front of every non-quality message line in OtherMessages.
        /// </summary>
        private static string BULLET = "● ";
        #region Injected Dependencies
        /// <summary>
        /// Each factory creates one kind of child result presenter under the RectTransform it is
        /// given. The repository, formatter and character service are only used when building
        /// objective entries.
        /// </summary>
        [Inject] private IPresenterFactory<IHeadlineResultPresenter> _headlineFactory;
        [Inject] private IPresenterFactory<IQuestResultPresenter> _questFactory;
        [Inject] private IPresenterFactory<IObjectiveResultPresenter> _objectiveFactory;
        [Inject] private IPresenterFactory<IStandardResultPresenter> _standardFactory;
        [Inject] private IQualityRepository _qualityRep;
        [Inject] private IStoryFormatter _storyFormatter;
        [Inject] private ICharacterService _characterService;
        #endregion

        #region Variable Declarations

        public Animator Animator;

        public TextMeshProUGUI Title;

        public TextMeshProUGUI Description;

        public HyperText OtherMessages;

        public RectTransform HeadlineMessages;

        public RectTransform StandardMessages;

        public CanvasGroup CanvasGroup;

        public RectTransform DescriptionRect;

        public LayoutElement LayoutElement;

        public VerticalLayoutGroup LayoutGroup;

        public GameObject DividerTop;

        public GameObject DividerBottom;

        public RectTransform TitleRect;

        public RectTransform DescRect;

        public RectTransform OtherMsgRect;


        /// <summary>
        /// These explicit interface members expose the inspector-assigned fields to callers that
        /// hold only the interface. CanvasGroup is the only one with no setter.
        /// </summary>
        LayoutElement IStoryletEndPresenter.LayoutElement {
            get { return this.LayoutElement; }
            set { this.LayoutElement = value; }
        }

        VerticalLayoutGroup IStoryletEndPresenter.LayoutGroup {
            get { return this.LayoutGroup; }
            set { this.LayoutGroup = value; }
        }

        RectTransform IStoryletEndPresenter.DescriptionRect {
            get { return this.DescriptionRect; }
            set { this.DescriptionRect = value; }
        }

        CanvasGroup IStoryletEndPresenter.CanvasGroup {
            get { return this.CanvasGroup; }
        }

        #endregion

        /*============================================================================*/
        // @PROPERTIES
        /*============================================================================*/

        public override string PrefabPath {
            get { return "Prefabs/UI/Views/Storylet/StoryletEnd"; }
        }

        /// <summary>
        /// Quest presenters created by this instance, searched by QuestId so that objectives can be
        /// attached to a quest that already has a view. It is a field, so entries from an earlier
        /// Initialize call stay in it.
        /// </summary>
        private List<IQuestResultPresenter> _quests = new List<IQuestResultPresenter>();

        /// <summary>
        /// Text that is null or empty hides its component instead of leaving an empty line. A null
        /// event hides both the title and the description. The messages argument itself must not be
        /// null, because the ToArray fallback below would throw.
        /// </summary>
        public void Initialize(EventPresentation eventPresentation, IEnumerable<IResultPresentation> messages) {
            if (eventPresentation != null) 
            {
                // No title.
                if (string.IsNullOrEmpty(eventPresentation.Name)) 
                {
                    this.Title.gameObject.SetActive(false);
                }
                else 
                {
                    this.Title.text = eventPresentation.Name;
                }

                // No Description.
                if (string.IsNullOrEmpty(eventPresentation.Description)) 
                {
                    this.Description.gameObject.SetActive(false);
                }
                else 
                {
                    this.Description.text = eventPresentation.Description;
                }
            }
            else 
            {
                // No event.
                this.Title.gameObject.SetActive(false);
                this.Description.gameObject.SetActive(false);
            }

            // Iterate through all of the messages.
            IResultPresentation[] enumerable = messages as IResultPresentation[] ?? messages.ToArray();
            // Only quality messages that really are QResultPresentation and whose category is not
            // Hidden go into the quest, objective and headline/standard sections.
            List<QResultPresentation> messagesList = enumerable
                                                        .Where(x => x.IsQualityMessage)
                                                            .OfType<QResultPresentation>()
                                                                .Where(y => y.Category != Category.Hidden)
                                                                    .ToList();

            // Quests are added before any objective is processed, so the lookup in the next loop
            // can find them.
            foreach (QResultPresentation quest in messagesList.Where(x => x.Category == Category.Quest)) {
                this.AddQuest(quest);
            }

            // Iterate through all of the quest objectives and add them to their quest lists
            foreach (QResultPresentation objective in messagesList.Where(x => x.Category == Category.Objective && x.QuestId != 0)) {
                // No change so far as headline.
                if (objective.LevelBefore == 0 && objective.LevelAfter == 0) {
                    continue;
                }

                // No message, not a displayable objective.
                if (objective.Message == null) {
                    continue;
                }

                // Find Quest that Objective belongs to.
                IQuestResultPresenter quest = this._quests.FirstOrDefault(x => x.QuestId == objective.QuestId);

                // Conditionally create the Quest presenter.
                if(quest == null) {
                    // Determine where the Quest will be placed.
                    RectTransform holder = objective.Priority == ResultMessagePriority.Headline ? this.HeadlineMessages : this.StandardMessages;

                    // Create the Quest presenter, store it, and initialize it.
                    quest = this._questFactory.Create(holder);
                    this._quests.Add(quest);
                    // This quest is initialized from the repository's quality data rather than
                    // from a result message, because no quest message is at hand.
                    quest.Initialize(this._qualityRep.Get(objective.QuestId));
                }

                // The objective view is parented inside the quest's own container, so it appears
                // under that quest.
                IObjectiveResultPresenter questUpdate = this._objectiveFactory.Create(quest.ObjectivesContainer);

                // Replace all the character name tokens in the string.
                if (this._characterService.CurrentCharacter != null) {
                    // The token replacement writes back into the message object itself. It is
                    // skipped when there is no current character, and the raw tokens are then
                    // shown.
                    objective.Message = this._storyFormatter.ReplaceAllTokens(objective.Message, this._characterService.CurrentCharacter);
                }

                questUpdate.Init(objective);
            }

            // Get only the messages that are to be display in the non-quest or non-objective chunks
            List<QResultPresentation> nonQuestChunk = messagesList.Where(x => x.Category != Category.Quest && x.Category != Category.Objective && x.QuestId == 0).ToList();

            // Messages with a priority other than Headline or Standard match neither of these
            // loops, so they are not shown.
            foreach (QResultPresentation headline in nonQuestChunk.Where(x => x.Priority == ResultMessagePriority.Headline)) {
                this.AddHeadline(headline);
            }

            foreach (QResultPresentation standard in nonQuestChunk.Where(x => x.Priority == ResultMessagePriority.Standard)) {
                this.AddStandard(standard);
            }

            // Messages that are not quality messages.
            foreach (IResultPresentation message in enumerable.Where(x => !x.IsQualityMessage)) {
                this.AddOther(message);
            }

            // Headline Priority
            if (!messagesList.Any(x => x.Category == Category.Quest || 
                                                x.Category == Category.Objective || 
                                                    x.Priority == ResultMessagePriority.Headline)) 
            {
                // The headline container is hidden when nothing in the list could have been placed
                // there. A quest that AddQuest skipped for Hidden priority still counts toward
                // keeping it visible.
                this.HeadlineMessages.gameObject.SetActive(false);
            }

            // No bullet appended for all.
            if (enumerable.All(x => x.IsQualityMessage)) {
                // All returns true for an empty sequence, so with no messages at all the bullet
                // block is hidden as well.
                this.OtherMessages.gameObject.SetActive(false);
            }

            // Conditionally set the line breaks above and below the Headlines and Standard.
            if (this.HeadlineMessages.transform.childCount > 0 || 
                    this.StandardMessages.transform.childCount > 0) 
            {
                // The dividers are only ever switched on here. When both containers are empty they
                // keep whatever state the prefab gave them.
                this.DividerTop.SetActive(true);
                this.DividerBottom.SetActive(true);
            }
        }

        /// <summary>
        /// The root layout is rebuilt first, and each measured container is rebuilt again, so that
        /// rect heights reflect text and children added this frame. The title is counted whether or
        /// not it is active, while OtherMsgRect is counted only when active. Layout-group spacing
        /// and padding are not added.
        /// </summary>
        public float ReturnHeight() {
            float height = 0f;
            LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            if (TitleRect != null)
                height += TitleRect.rect.height;
            if (DescRect != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(DescRect);
                height += DescRect.rect.height;
            }
            if (OtherMsgRect != null && OtherMsgRect.gameObject.activeSelf)
                height += OtherMsgRect.rect.height;
            if (StandardMessages != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(StandardMessages);
                height += StandardMessages.rect.height;
            }
            if(HeadlineMessages != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(HeadlineMessages);
                height += HeadlineMessages.rect.height;
            }
            return height;
        }

        public void LogEnd() {
            if (this.Animator != null) {
                // Plays the state by name on the default layer. Nothing happens when no Animator
                // is assigned.
                this.Animator.Play("LogEnd");
            }
        }

        public void FadeIn() {
            if (this.Animator != null) {
                this.Animator.Play("FadeIn");
            }
        }

        public void HardSetDescription(string satisfactionMessage) {
            // The description is turned back on because Initialize may have hidden it when the
            // event had no description.
            this.Description.gameObject.SetActive(true);
            this.Description.text = satisfactionMessage;
        }

        private void AddOther(IResultPresentation message) {
            // Each message adds one bullet line ending in a newline, so the text always ends with
            // a line break.
            this.OtherMessages.text += StoryletEndPresenter.BULLET + message.Message + "\n";
        }

        private void AddHeadline(QResultPresentation presentation) {
            // Create the headline view presenter and initialize it.
            IHeadlineResultPresenter headline = this._headlineFactory.Create(this.HeadlineMessages);
            headline.Initialize(presentation);
        }

        /// <summary>
        /// The presenter is stored only when it is actually created. Hidden-priority quests are
        /// therefore absent from _quests, and their objectives build a fresh quest presenter in
        /// Initialize.
        /// </summary>
        private void AddQuest(QResultPresentation presentation) {
            // Hidden quests should not be displayed in the log.
            if (presentation.Priority == ResultMessagePriority.Hidden) {
                return;
            }

            // Determine the Rect Transform for the quest.
            RectTransform holder = presentation.Priority == ResultMessagePriority.Headline ? this.HeadlineMessages : this.StandardMessages;

            // Create a Quest presenter.
            IQuestResultPresenter quest = this._questFactory.Create(holder);
            quest.Initialize(presentation);

            // Store the created presenter so we can compare to find the parent for the objectives.
            this._quests.Add(quest);
        }

        private void AddStandard(QResultPresentation presentation) {
            // Create a standard presenter.
            IStandardResultPresenter standard = this._standardFactory.Create(this.StandardMessages);
            standard.Initialize(presentation);
        }

        // For the bazaar, we can't use verticallayoutgroups to align the text like normal, so we're going to just hardcore a margin
        public void SetDescriptionMarginForBazaar() {
            // A TextMeshPro margin is ordered left, top, right, bottom, so this leaves 28 units
            // free on the right side only.
            Vector4 newMargin = new Vector4(0f, 0f, 28f, 0f);
            Description.margin = newMargin;
        }
    }
}
