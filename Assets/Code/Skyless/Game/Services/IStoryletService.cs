/*
 * Declares the storylet flow as callers see it: counting and listing events, beginning an event by
 * id, choosing a branch, checking for must and pending must events, following linked and twist
 * events, and ending or backing out of an event. Most operations return a Result wrapper instead
 * of a bare value, so callers inspect the wrapper before using the presentation inside. Nullable
 * annotations are enabled for these signatures.
 */
#nullable enable
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using Priderel.Core;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Presentation.PresentationData;
using JetBrains.Annotations;
using Skyless.Assets.Code.Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Interfaces;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface IStoryletService
    {
        int GetStoryletsAvailableCount(Setting setting, Area area);
        List<EventPreviewPresentation> GetAlwaysEvents();
        List<BranchPresentation> GetCharacterOrigins(int rootEventId);
        Result<EventPresentation> TryToBeginEvent(int eventId);
        Result<IEnumerable<IResultPresentation>> TryGoToBranch(int branchId);
        IEnumerable<IResultPresentation> GetMessages();
        Area GetCurrentArea();
        Result<EventPresentation> CheckForMustEvent();
        Result<EventPresentation> CheckForPendingMustEvent();
        Result<EventPresentation> ReturnForceSuccess(int storyletId);
        Result<EventPresentation> CheckAtEventEligibility();
        Result GoBackFromStorylet();
        bool CharacterIsAtRootEvent();
        bool AtEventLinksDirectly();
        bool AtEventHasTwists();
        void EndTwistResultEventAndGoToLinked();
        Event ReturnTwistLinkingEvent(int linkEventId);
        Result<EventPresentation> PullFromDeck(int deckId);
        /// <summary>
        /// The result event's presentation and its messages come back together in one KeyValuePair
        /// inside the Result, so a single call yields both.
        /// </summary>
        Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>> GetResultEventAndMessages();
        Result<bool> EndEvent();
        void EnteredMustEvent();
        void EnteredResultEvent();
        void EnteredEvent();
        /// <summary>
        /// The root event, branch and twist branch ids are all plain ints, so argument order at
        /// call sites must match this declaration exactly.
        /// </summary>
        void ApplyFacetQEffects(int rootEventId, int branchId, int twistBranchId);
        Result<EventPresentation> ReturnLinkedEventPresentation();
        Event GetEventById(int id);
    }
}
