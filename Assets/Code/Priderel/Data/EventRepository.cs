/*
 * Loads events through the deserialization service and indexes them by name through the base
 * class. It links each event to its world, settings, areas, domicile, qualities, linked event and
 * branches, taken from the injected repositories. Hydrate walks an event tree recursively: each
 * child branch is recorded in a branch index and points back to its parent event, and each result
 * event is hydrated and pointed back to its branch. The working query methods filter GetAll() in
 * memory by deck, urgency, setting, area and the character's OpenFor check. The branch queries
 * fetch an event by Id and read its ChildBranches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Priderel.Data.BaseClasses;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;

namespace Priderel.Data
{
    public class EventRepository : RepositoryWithNameGet<Event>, IEventRepository
    {
        private readonly IDeserializationService _serializationService;

        private readonly IQualityRepository _qualityRepository;

        private readonly IWorldProvider _worldProvider;

        private readonly ISettingRepository _settingRepository;

        private readonly IAreaRepository _areaRepository;

        private readonly IDomicileRepository _domicileRepository;

        /// <summary>
        /// Branches keyed by Id, filled during Hydrate. The first branch seen for an Id is kept.
        /// </summary>
        private readonly Dictionary<int, Branch> _branchIndex;
        public EventRepository(IDeserializationService serializationService
            , ILogger logger
            , IQualityRepository qualityRepository
            , IWorldProvider worldProvider
            , ISettingRepository settingRepository
            , IAreaRepository areaRepository
            , IDomicileRepository domicileRepository) : base(logger)
        {
            _serializationService = serializationService;
            _qualityRepository = qualityRepository;
            _worldProvider = worldProvider;
            _settingRepository = settingRepository;
            _areaRepository = areaRepository;
            _domicileRepository = domicileRepository;

            _branchIndex = new Dictionary<int, Branch>();
        }

        public override string Slug { get { return "events"; } }

        /// <summary>
        /// Swaps each referenced object for the instance the matching repository returns for that
        /// object's Id. Settings, areas, the domicile and the linked event are optional and skipped
        /// when null. Every quality requirement, quality effect and branch requirement must carry a
        /// non-null AssociatedQuality, because its Id is read unchecked.
        /// </summary>
        protected override Event Hydrate(Event theEvent)
        {
            // Every hydrated event, nested result events included, gets the world that is current
            // at hydration time.
            theEvent.World = _worldProvider.CurrentWorld();

            if (theEvent.Setting != null)
            {
                theEvent.Setting = _settingRepository.Get(theEvent.Setting.Id);
            }

            if (theEvent.SwitchToSetting != null)
            {
                theEvent.SwitchToSetting = _settingRepository.Get(theEvent.SwitchToSetting.Id);
            }

            if (theEvent.MoveToDomicile != null)
            {
                theEvent.MoveToDomicile = _domicileRepository.Get(theEvent.MoveToDomicile.Id);

            }

            if (theEvent.LimitedToArea != null)
            {
                theEvent.LimitedToArea = _areaRepository.Get(theEvent.LimitedToArea.Id);
            }         
            
            if (theEvent.MoveToArea != null)
            {
                theEvent.MoveToArea = _areaRepository.Get(theEvent.MoveToArea.Id);
            }

            foreach (var qualityRequirement in theEvent.QualitiesRequired)
            {
                qualityRequirement.AssociatedQuality = _qualityRepository.Get(qualityRequirement.AssociatedQuality.Id);
            }

            foreach (var qualityEffect in theEvent.QualitiesAffected)
            {
                qualityEffect.AssociatedQuality = _qualityRepository.Get(qualityEffect.AssociatedQuality.Id);
            }

            if (theEvent.LinkToEvent != null)
            {
                // Resolved through this repository's own Get, so the linked event comes from the
                // same store as the rest.
                theEvent.LinkToEvent = Get(theEvent.LinkToEvent.Id);
            }

            foreach (var childBranch in theEvent.ChildBranches)
            {
                // Back-reference from each branch to the event that owns it.
                childBranch.ParentEvent = theEvent;

                if (!_branchIndex.ContainsKey(childBranch.Id))
                {
                    _branchIndex[childBranch.Id] = childBranch;
                }

                foreach (var childEvents in childBranch.ResultEvents)
                {
                    // Recursion hydrates a tree of any depth in one call, and indexes the branches
                    // of nested events too. ParentBranch is set after the nested call returns.
                    Hydrate(childEvents);
                    childEvents.ParentBranch = childBranch;
                }
            }

            // Branch requirements are resolved in a separate pass over all child branches, after
            // the recursion above has finished.
            foreach (var branchQRequirement in theEvent.ChildBranches.SelectMany(branch => branch.QualitiesRequired))
            {
                branchQRequirement.AssociatedQuality =
                    _qualityRepository.Get(branchQRequirement.AssociatedQuality.Id);
            }

            return theEvent;
        }

        protected override Func<string, IEnumerable<Event>> Deserializer
        {
            get { return _serializationService.DeserializeEvents; }
        }

        protected override Func<BinaryReader, IEnumerable<Event>> DeserializerFromResources
        {
            get { return _serializationService.DeserializeEventsFromResources; }
        }

        public Branch GetBranchById(int branchId)
        {
            throw new NotImplementedException();
        }

        public IList<Event> SearchFor(string searchText, World world)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetAllStoryletContentEagerly()
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetNonAlwaysRootEventsForCharacter(Character c)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Keeps events whose deck Id matches DeckID and whose Setting and LimitedToArea each equal
        /// the character's value or are null; null passes every check. Unlike the Always queries,
        /// this one does not call OpenFor. Every event must have a non-null Deck. Example: with
        /// DeckID 3, an event in deck 3 limited to another area is dropped, while one with no
        /// LimitedToArea is kept.
        /// </summary>
        public IList<Event> GetRootEventsForCharacterAndDeck(Character c, int DeckID)
        {
            return GetAll().Where(x => x.Deck.Id == DeckID).Where(x => x.Setting == c.Setting || x.Setting == null)
                .Where(x => x.LimitedToArea == c.CurrentArea || x.LimitedToArea == null).ToList();
        }

        /// <summary>
        /// Applies the same setting and area filter, but selects events whose deck Availability is
        /// Always and which are open for the character.
        /// </summary>
        public IList<Event> GetAlwaysRootEventsForCharacter(Character c)
        {
            return GetAll().Where(x => x.Deck.Availability == Frequency.Always).Where(x => x.Setting == c.Setting || x.Setting == null)
                .Where(x => x.LimitedToArea == c.CurrentArea || x.LimitedToArea == null).Where(x => x.OpenFor(c)).ToList();
        }

        /// <summary>
        /// Filters by the given setting and area instead of the character's current ones, but still
        /// checks OpenFor against the character.
        /// </summary>
        public IList<Event> GetAlwaysRootEventsForCharacter(Character c, Setting setting, Area area)
        {
            return GetAll().Where(x => x.Deck.Availability == Frequency.Always).Where(x => x.Setting == setting || x.Setting == null)
                .Where(x => x.LimitedToArea == area || x.LimitedToArea == null).Where(x => x.OpenFor(c)).ToList();
        }

        /// <summary>
        /// Requires Must urgency and also a deck whose Name is "Always". This compares the deck
        /// name rather than deck Availability.
        /// </summary>
        public IList<Event> GetMustRootEventsForCharacter(Character c)
        {
            return GetAll().Where(x => x.Urgency == Urgency.Must).Where(x => x.Setting == c.Setting || x.Setting == null)
                .Where(x => x.LimitedToArea == c.CurrentArea || x.LimitedToArea == null).Where(x => x.OpenFor(c)).Where(x => x.Deck.Name == "Always").ToList();
        }

        public IList<Event> GetEventsThatAffectQuality(Quality q, int min, int max, QualityEffectType qualityEffectType, World world)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetEventsThatRequireQuality(Quality q, int min, int max, QualityRequirementType qualityRequirementType, World world)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetEventsForCharacterForMessageFeed(Character c)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetEventsForCharactersForMessageFeed(IEnumerable<Character> characters)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetRootEventsForWorld(World world)
        {
            throw new NotImplementedException();
        }

        public IList<Deck> GetDecksAvailableToCharacter(Character c)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetEventsForArea(string areaId)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetAllEventsForArea(Area a)
        {
            throw new NotImplementedException();
        }

        public IList<Branch> GetBranchesAndBranchRequirementsForEvent(int eventId)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get must find the event. Where is lazy, so OpenFor runs only when the caller enumerates,
        /// against the character's state at that moment.
        /// </summary>
        public IEnumerable<Branch> GetAvailableBranchesGivenCharacterAndRootEventId(int eventId, Character c)
        {
            return Get(eventId).ChildBranches.Where(x => x.OpenFor(c));
        }

        public IEnumerable<Branch> GetBranchesGivenRootEventId(int eventId)
        {
            return Get(eventId).ChildBranches;
        }

        public IEnumerable<Branch> GetFacetTwistBranches(int rootEventId, int branchId, Character c)
        {
            // Returns the branches of the default event under the chosen branch. branchId must
            // belong to the root event's child branches; otherwise FirstOrDefault yields null and
            // the next line throws NullReferenceException.
            var eventWithChildBranches = Get(rootEventId);
            var chosenBranch = eventWithChildBranches.ChildBranches.FirstOrDefault(x => x.Id == branchId);
            return chosenBranch.DefaultEvent.ChildBranches;
        }

        public Event GetEventWithRequirementsAndEffects(int eventId)
        {
            throw new NotImplementedException();
        }

        public Branch GetBranchWithRequirementsAndChildren(int branchId)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetByTag(string tagName, World world)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetByTagAndBranchCount(string tagName, World world)
        {
            throw new NotImplementedException();
        }

        public Event GetEventWithBranchesAndTheirRequirements(int eventId)
        {
            throw new NotImplementedException();
        }

        public Event GetRootEventByNameForWorld(string name, World world)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetLinkingEvents(Event theEvent)
        {
            throw new NotImplementedException();
        }

        public IList<Event> GetAllMessageEvents()
        {
            throw new NotImplementedException();
        }
    }
}
