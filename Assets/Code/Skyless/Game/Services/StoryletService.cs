/*
 * Connects the UI to the current character's storylet state: it asks the event repository which
 * events are open to the character, moves the character into events and along branches, and wraps
 * the outcomes as presentation objects inside Result values. Messages from core calls are queued
 * in the message fetch by ConferAndApplyCommandsAndMessages and read back later by GetMessages or
 * by TryGoToBranch. The only shared state is the character's AtEvent, which every method reads
 * fresh from the character service. Branch navigation needs AtEvent to have been set by an earlier
 * TryToBeginEvent or PullFromDeck; otherwise GetChildBranchFromAtEvent throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Result;
using Priderel.Interfaces.Enums;
using Priderel.Interfaces.PresentationInterfaces;
using Priderel.Interfaces.ResultInterfaces;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Priderel.Core.Interfaces;
using Skyless.Game.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public class StoryletService : IStoryletService
    {
        private readonly IEventRepository _eventRepository;
        private readonly ICharacterService _characterService;
        private readonly IMessageDisplayFetch _fetch;
        private readonly IStoryFormatter _storyFormatter;
        private readonly IGameState _gameState;
        private readonly IUIRedrawService _redrawService;

        public StoryletService(IEventRepository eventRepository, ICharacterService characterService,
            IMessageDisplayFetch fetch, IStoryFormatter storyFormatter, IGameState gameState, IUIRedrawService redrawService)
        {
            _characterService = characterService;
            _fetch = fetch;
            _eventRepository = eventRepository;
            _storyFormatter = storyFormatter;
            _gameState = gameState;
            _redrawService = redrawService;
        }

        /// <summary>
        /// Leaves out Must events, so the count matches the events a player can choose; Must events
        /// are reported only through CheckForMustEvent and CheckForPendingMustEvent.
        /// </summary>
        public int GetStoryletsAvailableCount(Setting setting, Area area)
        {
            return _eventRepository.GetAlwaysRootEventsForCharacter(_characterService.CurrentCharacter,
                    setting, area)
                .Count(x => x.Urgency != Urgency.Must);
        }

        /// <summary>
        /// Puts the highest ChallengeLevel first and breaks ties by the higher Id. For example,
        /// (level 3, Id 5), (level 3, Id 9) and (level 1, Id 2) come out as Id 9, Id 5, Id 2. Must
        /// events are filtered out.
        /// </summary>
        public List<EventPreviewPresentation> GetAlwaysEvents()
        {
            IEnumerable<Event> query =
                from c in _eventRepository.GetAlwaysRootEventsForCharacter(_characterService.CurrentCharacter)
                orderby c.ChallengeLevel descending, c.Id descending
                where c.Urgency != Urgency.Must
                select c;

            return query.Select(x => new EventPreviewPresentation(x, _characterService.CurrentCharacter, _storyFormatter)).ToList();
        }

        public Event GetEventById(int id)
        {
            return _eventRepository.Get(id);
        }

        public List<BranchPresentation> GetCharacterOrigins(int rootEventId)
        {
            IEnumerable<Branch> branches = _eventRepository.GetBranchesGivenRootEventId(rootEventId);
            return branches.Select(x => new BranchPresentation(x, _characterService.CurrentCharacter, _storyFormatter)).ToList();
        }

        /// <summary>
        /// Gets the root events of the deck that are available to the character
        /// picks one at random
        /// TryBegin, return a result Error of failure if not possible
        /// Return a EventPresentation Result
        /// </summary>
        public Result<EventPresentation> PullFromDeck(int deckId)
        {
            IList<Event> events = _eventRepository.GetRootEventsForCharacterAndDeck(_characterService.CurrentCharacter, deckId);
            
            // An empty deck returns null rather than a Failure result, so callers must check for
            // null before reading the result.
            if (events.Count == 0) return null;
            
            // The int overload of UnityEngine.Random.Range excludes its upper bound, so with 3
            // events the index is 0, 1 or 2.
            int index = UnityEngine.Random.Range(0, (events.Count));
            
            Event storylet = events[index];

            // The random pick goes through the same eligibility checks and begin logic as a direct
            // TryToBeginEvent call.
            return TryToBeginEvent(storylet.Id);
        }

        /// <summary>
        /// Take an Id to an Event and tries to find the event, if found it sees if it is open
        /// if it is open it tries to begin the event, returning a failure if it can't
        /// if completed it returns a success with the Eventspresentation
        /// </summary>
        public Result<EventPresentation> TryToBeginEvent(int eventId)
        {
            Event newEvent = _eventRepository.Get(eventId);

            // OpenFor is checked when the character is at no event, or when the current event has
            // no LinkToEvent. When the current event links onward, the check is skipped and the
            // new event is begun without it.
            if (_characterService.CurrentCharacter.AtEvent == null)
            {
                if (!newEvent.OpenFor(_characterService.CurrentCharacter)) 
                    return Result<EventPresentation>.Failure("Character no Longer eligible for event");
            }
            else
            {
                if (_characterService.CurrentCharacter.AtEvent.LinkToEvent == null 
                    && !newEvent.OpenFor(_characterService.CurrentCharacter))
                {
                    return Result<EventPresentation>.Failure("Character no Longer eligible for event");
                }
            }
            
            // The character's own TryBeginStorylet decides success, using its current
            // BranchAttempts.
            CoreResultInfo response = _characterService.CurrentCharacter.TryBeginStorylet(newEvent,
                _characterService.CurrentCharacter.BranchAttempts);

            if (!response.Success)
            {
                return Result<EventPresentation>.Failure("Result was a failure");
            }

            // The begin messages are queued before the presentation is built, so a later
            // GetMessages call returns them.
            ConferAndApplyCommandsAndMessages(response);

            // The presentation is built from AtEvent as it stands after TryBeginStorylet, not
            // directly from newEvent.
            EventPresentation eventPresentation = new EventPresentation(_characterService.CurrentCharacter.AtEvent,
                _characterService.CurrentCharacter, _storyFormatter);
            
            return new Result<EventPresentation>{Content = eventPresentation};
        }
        
        /// <summary>
        /// Take the BranchId, then finds the current characters At Event
        /// Then it goes to the Child of the event, where the Branch Id = the Child Branch Id
        /// Then Confers, Applies Commands, Returns a List of Result Presentations
        /// </summary>
        public Result<IEnumerable<IResultPresentation>> TryGoToBranch(int branchId)
        {
            SkylessCharacter character = _characterService.CurrentCharacter;

            // This is null when no child branch has the given id, and that null is then passed to
            // CanFollowBranch.
            Branch branch = GetChildBranchFromAtEvent(branchId);

            CoreResultInfo checkFollow = character.CanFollowBranch(branch);

            if (!checkFollow.Success)
            {
                return Result<IEnumerable<IResultPresentation>>.Failure("You were not able to follow the branch");
            }

            CoreResultInfo followResult = branch.Follow(character, null);

            ConferAndApplyCommandsAndMessages(followResult);

            // A compromised success returns the same challenge messages as a plain success, with
            // IsCompromisedSuccess also set to true.
            if (followResult.CompromisedSuccess)
            {
               Result<IEnumerable<IResultPresentation>> result = new()
                {
                    Content = _fetch.FlushChallengeMessagesAsPresentations(_storyFormatter)
                };

               result.IsCompromisedSuccess = true;
               return result;
            }
            
            return new Result<IEnumerable<IResultPresentation>>
            {
                Content = _fetch.FlushChallengeMessagesAsPresentations(_storyFormatter)
            };
        }

        /// <summary>
        /// Applies the quality effects of both outcomes of a facet choice, success first and then
        /// failure. The success event sits directly under the chosen branch; the failure event sits
        /// one level deeper, under the twist branch.
        /// </summary>
        public void ApplyFacetQEffects(int rootEventId, int branchId, int twistBranchId)
        {
            Event successEvent = GetFacetResultEvents(rootEventId, branchId, twistBranchId, false);
            Event failureEvent = GetFacetResultEvents(rootEventId, branchId, twistBranchId, true);
            
            successEvent.BestowQualityEffects(_characterService.CurrentCharacter);
            failureEvent.BestowQualityEffects(_characterService.CurrentCharacter);
        }
        
        /// <summary>
        /// Get the Branch that you would want to use to then Follow
        /// </summary>
        private Branch GetChildBranchFromAtEvent(int branchId)
        {
            // Invalid navigation throws an ArgumentException instead of returning a failed Result,
            // so callers must only call this while at an event that has child branches.
            if (_characterService.CurrentCharacter.AtEvent == null)
            {
                throw new ArgumentException("Tried to go to a Branch on an AtEvent that is NULL. BranchId: " + branchId);
            }
            if (!_characterService.CurrentCharacter.AtEvent.ChildBranches.Any())
            {
                throw new ArgumentException("Tried to go to a Branch on an AtEvent that has no Child Branches. AtEventId: "
                                            + _characterService.CurrentCharacter.AtEvent.Id + " BranchId: " + branchId);
            }
                        
            // Returns null if no child branch has a matching id.
            return _characterService.CurrentCharacter.AtEvent.ChildBranches.FirstOrDefault(x => x.Id == branchId);
        }

        /// <summary>
        /// With twist false, it walks root event, then child branch branchId, then that branch's
        /// DefaultEvent. With twist true, it goes on from that event to child branch twistBranchId
        /// and returns that branch's DefaultEvent. For example, root 10, branch 4 and twist branch
        /// 7 give branch 4's event and then branch 7's event. Any missing id ends in a null
        /// dereference.
        /// </summary>
        private Event GetFacetResultEvents(int rootEventId, int branchId, int twistBranchId, bool twist)
        {
            Event rootEvent = _eventRepository.Get(rootEventId);
            Branch firstBranch = rootEvent.ChildBranches.FirstOrDefault(x => x.Id == branchId);
            
            if (twist)
            {
                Event twistEvent = firstBranch.DefaultEvent;
                
                return twistEvent.ChildBranches.FirstOrDefault(x => x.Id == twistBranchId).DefaultEvent;
            }

            return firstBranch.DefaultEvent;
        }

        /// <summary>
        /// Goes back from a Storylet if it allows the goback - sends a failure message if it is blocked
        /// </summary>
        public Result GoBackFromStorylet()
        {
            // The checks run in order (no event, CanGoBack, Must urgency) and only the first
            // failure is reported; AbandonStorylet runs only when all three pass.
            SkylessCharacter character = _characterService.CurrentCharacter;
            
            if (character.AtEvent == null)
            {
                return Result.Failure("You are not at an event");
            }
            if (!character.AtEvent.CanGoBack)
            {
                return Result.Failure("You can not go back from this event");
            }
            if (character.AtEvent.Urgency == Urgency.Must)
            {
                return Result.Failure("You can not go back from must events");
            }
            
            character.AbandonStorylet();
            return Result.Success();
        }

        public bool CharacterIsAtRootEvent()
        {
            return _characterService.CurrentCharacter.AtEvent != null && _characterService.CurrentCharacter.AtEvent.IsRootEvent;
        }

        /// <summary>
        /// Pairs a presentation of AtEvent (built with the extra false argument) with the messages
        /// queued so far, which GetMessages reads through the fetch.
        /// </summary>
        public Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>> GetResultEventAndMessages()
        {
            SkylessCharacter character = _characterService.CurrentCharacter;
            Event atEvent = character.AtEvent;

            if (atEvent == null)
            {
                return Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>>
                    .Failure("You aren't at an event! Something went wrong.");
            } 
            
            return new Result<KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>>
            {
                Content = new KeyValuePair<EventPresentation, IEnumerable<IResultPresentation>>(
                new EventPresentation(atEvent, character, _storyFormatter, false), 
                GetMessages()
            )};
        }

        public Result<bool> EndEvent()
        {
            SkylessCharacter character = _characterService.CurrentCharacter;
            Event atEvent = character.AtEvent;

            if (atEvent == null)
            {
                return Result<bool>.Failure("Looks like a branchless event - we shouldn't have these in Skyless.");
            }
            
            // Read before FinishStorylet so the flag describes the event being finished; true
            // tells the caller a linked event follows.
            bool hasLink = atEvent.LinkToEvent != null;

            character.FinishStorylet();
            return new Result<bool>{Content = hasLink};
        }

        /// <summary>
        /// Works like EndEvent but has no AtEvent null check and returns nothing about links.
        /// </summary>
        public void EndTwistResultEventAndGoToLinked()
        {
            SkylessCharacter character = _characterService.CurrentCharacter;
            character.FinishStorylet();
        }

        public IEnumerable<IResultPresentation> GetMessages() => _fetch.FlushMessagesAsPresentations(_storyFormatter);

        public void ClearMessages() => _fetch.ClearMessages();

        /// <summary>
        /// A null result is ignored. Otherwise each message is added to the fetch in the order
        /// GetMessages yields it.
        /// </summary>
        public void ConferAndApplyCommandsAndMessages(CoreResultInfo resultInfo)
        {
            if (resultInfo == null)
                return;
            foreach (ICoreMessage message in resultInfo.GetMessages())
                _fetch.AddMessage(message);
        }
        
        /// <summary>
        /// An event counts as having twists when it has child branches and is not a root event.
        /// AtEvent must be non-null here.
        /// </summary>
        public bool AtEventHasTwists()
        {
            return _characterService.CurrentCharacter.AtEvent.ChildBranches.Any() 
                   && !_characterService.CurrentCharacter.AtEvent.IsRootEvent;
        }

        /// <summary>
        /// Use the linkId from the Twist Branch to get a Linked Event
        /// </summary>
        public Event ReturnTwistLinkingEvent(int linkEventId)
        {
            return _eventRepository.Get(linkEventId);
        }

        public bool AtEventLinksDirectly()
        {
            return _characterService.CurrentCharacter.AtEvent.LinksDirectly();
        }

        /// <summary>
        /// Saves only while docked, passing whether the dock is a major one.
        /// </summary>
        public void EnteredMustEvent()
        {
            if (_gameState.IsDocked.Value)
            {
                _characterService.Save(_gameState.IsMajorDock);
            }
        }
        
        /// <summary>
        /// Unlike EnteredEvent, it also skips saving while entering the tutorial, and it always
        /// triggers a UI redraw, whether or not it saved.
        /// </summary>
        public void EnteredResultEvent()
        {
            if (_gameState.IsDocked.Value && !_gameState.EnteringTutorial)
            {
                _characterService.Save(_gameState.IsMajorDock);
            }
            
            _redrawService.UiRedraw();
        }

        public void EnteredEvent()
        {
            if (_gameState.IsDocked.Value)
            {
                _characterService.Save(_gameState.IsMajorDock);
            }
        }

        public void HandleExoticEffect(string exoticEffect)
        {
        }

        public Area GetCurrentArea()
        {
            return _characterService.CurrentCharacter.CurrentArea;
        }

        /// <summary>
        /// Re-checks OpenFor on the current event, so a failure here means the character stopped
        /// qualifying after entering it.
        /// </summary>
        public Result<EventPresentation> CheckAtEventEligibility()
        {
            if (_characterService.CurrentCharacter.AtEvent == null)
            {
                return Result<EventPresentation>.Failure("Character is not at an event");
            }

            if (!_characterService.CurrentCharacter.AtEvent.OpenFor(_characterService.CurrentCharacter))
            {
                return Result<EventPresentation>.Failure("Event is no longer Open for the Character");
            }
            
            return new Result<EventPresentation>
            {
                Content = new EventPresentation(_characterService.CurrentCharacter.AtEvent, 
                    _characterService.CurrentCharacter, 
                    _storyFormatter)
            };
        }

        /// <summary>
        /// Same as CheckAtEventEligibility but without the OpenFor check, so a linked event is
        /// shown even if it is not open for the character.
        /// </summary>
        public Result<EventPresentation> ReturnLinkedEventPresentation()
        {
            if (_characterService.CurrentCharacter.AtEvent == null)
            {
                return Result<EventPresentation>.Failure("Character is not at an event");
            }
            
            return new Result<EventPresentation>
            {
                Content = new EventPresentation(_characterService.CurrentCharacter.AtEvent, 
                    _characterService.CurrentCharacter, 
                    _storyFormatter)
            };
        }

        /// <summary>
        /// This blocks only when the character is at a non-root event or a Must event; a character
        /// at a non-Must root event can still be given a Must event. Candidates are ranked by
        /// highest ChallengeLevel, then highest Id.
        /// </summary>
        public Result<EventPresentation> CheckForMustEvent()
        {
            if (_characterService.CurrentCharacter.AtEvent != null)
            {
                if (!_characterService.CurrentCharacter.AtEvent.IsRootEvent
                    || _characterService.CurrentCharacter.AtEvent.Urgency == Urgency.Must)
                {
                    return Result<EventPresentation>.Failure("Character is at an event");
                }
            }

            IList<Event> events =
                _eventRepository.GetMustRootEventsForCharacter(_characterService.CurrentCharacter);

            if (!events.Any())
            {
                return Result<EventPresentation>
                    .Failure("No must event was found");
            }

            Event foundMustEvent = events
                .OrderByDescending(x => x.ChallengeLevel).ThenByDescending(c => c.Id)
                .FirstOrDefault();
            return new Result<EventPresentation>
            {
                Content = new EventPresentation(foundMustEvent, _characterService.CurrentCharacter, _storyFormatter)
            };
        }

        /// <summary>
        /// Only reports whether any Must event exists. It ignores AtEvent and, on success, returns
        /// no content.
        /// </summary>
        public Result<EventPresentation> CheckForPendingMustEvent()
        {
            IList<Event> events =
                _eventRepository.GetMustRootEventsForCharacter(_characterService.CurrentCharacter);

            if (!events.Any())
            {
                return Result<EventPresentation>
                    .Failure("No must event was found");
            }

            return Result<EventPresentation>.Success();
        }

        /// <summary>
        /// Builds a presentation for the given storylet without calling OpenFor or
        /// TryBeginStorylet.
        /// </summary>
        public Result<EventPresentation> ReturnForceSuccess(int storyletId)
        {
            Event evt = _eventRepository.Get(storyletId);

            return new Result<EventPresentation>()
            {
                Content = new EventPresentation(evt, _characterService.CurrentCharacter, _storyFormatter)
            };
        }
    }
}
