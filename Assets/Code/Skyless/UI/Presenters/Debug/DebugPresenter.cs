/*
 * Backs the debug window by handing its stat and date adjusters, quality autocomplete and list
 * containers to a caller. It exposes its buttons as click streams and its toggles directly, and
 * writes text summaries of the current setting, area, event and recently hidden events. Nothing
 * here subscribes to its own buttons; the caller wires the streams and fills the lists.
 */
using Candlelight.UI;
using System;
using System.Collections.Generic;
using Priderel.Core;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Game.Data;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Debug
{
    public class DebugPresenter : Presenter, IDebugPresenter
    {
        public DebugStatAdjuster StatAdjuster;
        public DebugDateAdjuster DateAdjuster;

        public AutoCompleteList QualitiesFilterList;
        public RectTransform QualitiesPossessedList;
        public RectTransform TimerQualitiesList;
        public RectTransform WarpPointsList;

        public Button RepositoriesButton;
        public Button RefreshButton;
        public Button GenerateWorldButton;
        public Button RefreshWarpButton;
        public Button CloseButton;

        public Toggle LegacyModeToggle;
        public Toggle AgentDebugText;

        public Text DetailsText;
        public Text AdjustDateText;
        public Text TimerHeaderText;

        public HyperText RecentHiddenEvents;
        public InputField EventId;
        public Button SetEventBtn;

        private const string HIDDEN_EVENTS_TITLE = "Recent Hidden Events: (Date, Event Title)";

        /// <summary>
        /// The explicit interface property has a setter, so a caller holding IDebugPresenter can
        /// also replace the close button reference.
        /// </summary>
        Button IDebugPresenter.CloseButton { get { return CloseButton; } set { CloseButton = value; } }

        public override string PrefabPath => "Prefabs/UI/Views/Debug/DebugWindow";

        /// <summary>
        /// Disposal destroys the whole window GameObject.
        /// </summary>
        public override void Dispose()
        {
            Object.Destroy(gameObject);
        }

        public IDebugStatAdjuster GenericEditor { get { return StatAdjuster; } }

        public IDebugDateAdjuster DateEditor { get { return DateAdjuster; } }

        public AutoCompleteList QualityAutocomplete { get { return QualitiesFilterList; } }

        public RectTransform GetQPosList()
        {
            return QualitiesPossessedList;
        }

        public RectTransform GetTimerQPosList()
        {
            return TimerQualitiesList;
        }

        public RectTransform GetWarpList()
        {
            return WarpPointsList;
        }

        public void UpdateDate(int date)
        {
            // Both headers show the same value; for example, date 12 gives "Adjust date (Date 12)"
            // and "Timer Qualities (Date 12)".
            AdjustDateText.text = "Adjust date (Date " + date + ")";
            TimerHeaderText.text = "Timer Qualities (Date " + date + ")";
        }

        public IObservable<Unit> UpdateRepositories
        {
            get { return RepositoriesButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> Refresh
        {
            get { return RefreshButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> SpawnWorld
        {
            get { return GenerateWorldButton.OnClickAsObservable(); }
        }

        public IObservable<Unit> RefreshWarp
        {
            get { return RefreshWarpButton.OnClickAsObservable(); }
        }

        public Toggle SwitchLegacy
        {
            get { return LegacyModeToggle; }
        }

        public Toggle ToggleAgentDebugText => AgentDebugText;

        /// <summary>
        /// The field is parsed on each read, so empty or non-numeric text in the event id field
        /// makes int.Parse throw FormatException.
        /// </summary>
        public int GoToEventId => int.Parse(EventId.text);

        public IObservable<Unit> SetAtEvent => this.SetEventBtn.OnClickAsObservable();

        /// <summary>
        /// Builds the details text with bold rich-text labels. Setting and area must be non-null
        /// because their names are read directly. A null event prints an italic "none" instead of
        /// the name and id.
        /// </summary>
        public void SetupDetails(Setting setting, global::Priderel.Core.Area area, global::Priderel.Core.Event theEvent)
        {
            this.DetailsText.text = "<b>Setting: </b> " + setting.Name + "\n" +
                                    "<b>Area: </b> " + area.Name + "\n" +
                                    "<b>AtEvent: </b> ";

            if (theEvent == null)
            {
                this.DetailsText.text += "<i>none</i>";
            }
            else
            {
                this.DetailsText.text += theEvent.Name + " (" + theEvent.Id + ")";
            }
        }

        public void DetailRecentHiddenEvents(List<SkylessCharacter.RecentEvents> recentEvents)
        {

            // An empty list leaves only the title line.
            string text = HIDDEN_EVENTS_TITLE + "\n";
            string listEntries = string.Empty;
            // Each entry is prepended to what was built so far, so the text shows events in
            // reverse list order. For entries A then B, the result is the title, a blank line, B's
            // line, then A's line. The blank line appears because every entry, including the
            // first, starts with a newline.
            recentEvents.ForEach(x => listEntries = "\n" + "(" + x.Date + ") " + x.EventName + listEntries);
            text += listEntries;
            RecentHiddenEvents.text = text;

        }
    }
}
