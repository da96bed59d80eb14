/*
 * Panel that describes an area and then reveals its event previews. Initialize disposes previews
 * left from earlier use, writes the area description, and appends an italic note when there are no
 * events. TriggerEventSlideIn starts a coroutine that waits, plays the description fade, then
 * slides each given preview in at fixed real-time intervals. Dispose destroys the panel's game
 * object.
 */
using Priderel.Core;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using System;
using Candlelight.UI;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Storylets
{
    public class StoryletAvailablePresenter : PanelPresenter, IStoryletAvailablePresenter
    {
        public Animator StoryletAnimator;
        public HyperText Title;
        public TMPro.TextMeshProUGUI Description;

        /// <summary>
        /// Previews in this list are disposed and cleared on the next Initialize.
        /// TriggerEventSlideIn works on its own argument and does not add to this list.
        /// </summary>
        public List<IEventPreviewPresenter> EventPreviews = new List<IEventPreviewPresenter>();

        public override string PrefabPath
        {
            get { return "Prefabs/UI/Views/Storylet/StoryletAvailable"; }
        }

        public void Initialize(Area area, bool noEvents)
        {
            if (EventPreviews.Any())
            {
                EventPreviews.ForEach(x => x.Dispose());
                EventPreviews.Clear();
            }
            Description.text = area.Description;
            if (noEvents)
            {
                // The blank-line separator is added only when text already exists, so an empty
                // description yields just the italic note.
                if (!string.IsNullOrEmpty(Description.text))
                    Description.text += "\n\n";
                Description.text += "<i>No stories available here at this time.</i>";
            }
        }

        public void TriggerEventSlideIn(List<IEventPreviewPresenter> events)
        {
            StartCoroutine(SlideEventsIn(events));
        }

        /// <summary>
        /// WaitForSecondsRealtime keeps the sequence running even when Time.timeScale is zero. With
        /// three events, previews slide in at about 0.8, 1.0 and 1.2 seconds, plus one frame per
        /// earlier preview.
        /// </summary>
        private System.Collections.IEnumerator SlideEventsIn(List<IEventPreviewPresenter> events)
        {
            yield return new WaitForSecondsRealtime(0.3f);

            // The fade is skipped when no animator is assigned, but the preview timing stays the
            // same.
            if (StoryletAnimator != null)
            {
               StoryletAnimator.Play("DescriptionFadeIn");
            }
            
            yield return new WaitForSecondsRealtime(0.3f);

            var slidIn = 0;

            // Count is reread on each pass, so previews appended to the list while the coroutine
            // runs are slid in as well.
            while (slidIn < events.Count)
            {
                yield return new WaitForSecondsRealtime(0.2f);
                events[slidIn].SlideEventIn();

                slidIn++;
                yield return null;
            }
        }

        public override void Dispose()
        {
            Destroy(gameObject);
        }

        public override bool HasSecondary
        {
            get { return true; }
        }
    }
}
