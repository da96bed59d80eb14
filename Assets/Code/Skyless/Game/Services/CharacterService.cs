/*
 * Owns the single current character and manages loading, creating and saving it through the
 * character repository. Loads and creations go through SetCurrentCharacter, which swaps the
 * observer registration, checks equipment slots and rebuilds derived quality levels. After that,
 * load paths restore a dead hull, clear Scout, recount the occupied hold and re-evaluate
 * enhancements. Most other public methods read CurrentCharacter without a null check, so one of
 * the load or create paths must run first. The UI helpers wrap the character's possessions in
 * PossessionPresentation objects using the shared story formatter.
 */
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Interfaces.Enums;
using Priderel.Presentation;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Enums;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Game.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    /// <summary>
    /// Both service dependencies are initialised with this instance during construction, so the
    /// equipment service and the update handler can call back into it.
    /// </summary>
    public class CharacterService : ICharacterService
    {
        /*
         * Repositories
        */
        private readonly ICharacterRepository _characterRepository;
        /// <summary>
        /// Resolves the fixed game qualities (Hull, Scout, OccupiedHold, the Visitor qualities and
        /// others) that this service reads and writes by role.
        /// </summary>
        private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
        /// <summary>
        /// Registered on each character that becomes current, and dropped from the previous one
        /// when the character is replaced.
        /// </summary>
        private readonly ICharacterObservable _characterObservable;

        /// <summary>
        /// Supplies the running game version, the default and tutorial persona ids, the starting
        /// setting and area ids, the starting gauges and the vessel name.
        /// </summary>
        private readonly IConfiguration _configuration;

        private readonly IQualityRepository _qualityRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly ISettingRepository _settingRepository;
        private readonly IPersonaRepository _personaRepository;
        /// <summary>
        /// Called once in CreateCharacter and again in CreateNewSave, so each new save ends up with
        /// the second generated world.
        /// </summary>
        private readonly IWorldGenerator _worldGenerator;
        private readonly IEquipmentService _equipmentService;

        private readonly IStoryFormatter _storyFormatter;
        private readonly IFileHelper _fileHelper;
        private readonly IGameState _gameState;

        /// <summary>
        /// Null until a load or create path runs; the only writer is SetCurrentCharacter.
        /// </summary>
        private SkylessCharacter _currentCharacter;

        public CharacterService(ICharacterRepository characterRepository,
                                IWellKnownQualityProvider wellKnownQualityProvider,
                                IPersonaRepository personaRepository,
                                ICharacterObservable characterObservable,
                                ICharacterUpdateHandler characterUpdateHandler,
                                IConfiguration configuration,
                                IQualityRepository qualityRepository,
                                IAreaRepository areaRepository,
                                ISettingRepository settingRepository,
                                IWorldGenerator worldGenerator,
                                IStoryFormatter storyFormatter,
                                IFileHelper fileHelper,
                                IEquipmentService equipmentService,
                                IGameState gameState)
        {
            _characterObservable = characterObservable;
            _characterRepository = characterRepository;
            _wellKnownQualityProvider = wellKnownQualityProvider;
            _configuration = configuration;
            _qualityRepository = qualityRepository;
            _areaRepository = areaRepository;
            _settingRepository = settingRepository;
            _personaRepository = personaRepository;
            _worldGenerator = worldGenerator;
            // The equipment service gets a reference to this service before the remaining fields
            // are assigned.
            equipmentService.Initialise(this);

            // The update handler is initialised with both services but is not stored in a field
            // here.
            characterUpdateHandler.Initialise(this, equipmentService);
            _storyFormatter = storyFormatter;
            _fileHelper = fileHelper;
            _equipmentService = equipmentService;
            _gameState = gameState;
        }

        /// <summary>
        /// Hull level given to a loaded character whose effective Hull is zero or below, so a save
        /// made at death reopens with a working ship.
        /// </summary>
        private const int HULL_RESET_IF_DEAD = 7;


        /// <summary>
        /// Read-only view of the current character; many members below dereference it directly and
        /// throw if no character has been set.
        /// </summary>
        public SkylessCharacter CurrentCharacter => _currentCharacter;
        
        // this class is mostly built to be input for the character setup process of 'new vs load save'
        public class LegacyLocationData
        {
            public string CurrentRegionId;
            public string CurrentPortId;
            public string LocationName;
            public SegmentPosition CurrentSegmentPosition;
            
            /// <summary>
            /// Stores the arguments as given, without validation, so null ids pass straight
            /// through.
            /// </summary>
            public LegacyLocationData(string regId, string portId, string locName, SegmentPosition segPos)
            {
                CurrentRegionId = regId;
                CurrentPortId = portId;
                LocationName = locName;
                CurrentSegmentPosition = segPos;
            }
        }
                
        /*
         * Set the current character
         */
        public void SetCurrentCharacter(SkylessCharacter character)
        {
            // notify the character that their observer may no longer need to observe
            if (_currentCharacter != null)
            {
                // Clears every observer on the outgoing character so it stops reporting changes
                // through the shared observable.
                _currentCharacter.ClearObservers();
            }

            // Passing null is allowed: it only detaches the old character and skips the setup
            // below.
            _currentCharacter = character;
            
            if (_currentCharacter != null)
            {
                _currentCharacter.RegisterObserver(_characterObservable);
                // Slot verification and the derived-quality rebuild run after the field is
                // assigned, because both read the current character.
                _equipmentService.VerifyCharacterSlots();
                RecalculateDQs();
            }
        }
        
        /*
         *  Load save
         */
        public void AttemptToLoadSave(SaveFileSnippet saveSnippet)
        {
            // System.Version parsing throws on malformed strings, so a save with a bad version
            // text fails here before any loading.
            var oldComparer = new Version(_configuration.GameVersion);
            var newComparer = new Version(saveSnippet.GameVersion);
            // A positive result means the running game is newer than the save, a negative one
            // means the save is newer, and zero means they match.
            int result = oldComparer.CompareTo(newComparer);
            List<CharacterQPossession> invalidQualities = new List<CharacterQPossession>();

            // Unknown qualities are looked for only when the save comes from an older version; a
            // save from the same version is not checked.
            if (result > 0)
            {
                invalidQualities = InvalidQualitiesOnCharacter(saveSnippet);
            }
            else if (result < 0)
            {
                throw (new InvalidEnumArgumentException("Save File is from a later version of the game"));
            }

            // The save is loaded only when no invalid qualities were found; a non-empty list
            // leaves the current character unchanged.
            if (invalidQualities.Count > 0)
            {
            }
            else
            {
                // Loads the major save slot (majorSave true) for this lineage folder.
                LoadSave(saveSnippet.LineageFolderName, true);
            }
        }

        /// <summary>
        /// Loads the regular save slot without making it current and returns each possession whose
        /// quality id the quality repository returns null for; an empty list means every quality is
        /// known.
        /// </summary>
        public List<CharacterQPossession> InvalidQualitiesOnCharacter(SaveFileSnippet saveSnippet)
        {
            SkylessCharacter character = _characterRepository.LoadCharacter(false, saveSnippet.LineageFolderName);
            return character.QualitiesPossessedList.Where(x => _qualityRepository.Get(x.AssociatedQuality.Id) == null).ToList();
        }
        

        /*
         * Load a save from a specific lineage folder name and return its location data
         */
        public LegacyLocationData ReturnLegacyLocationData(string lineageFolder)
        {
            // Loads the major slot only to read its location; the current character is not
            // replaced.
            SkylessCharacter character = _characterRepository.LoadCharacter(true, lineageFolder);
            LegacyLocationData data = new LegacyLocationData(character.GeneratedWorld.CurrentRegionId, character.GeneratedWorld.CurrentPortId, character.GeneratedWorld.LocationName, character.GeneratedWorld.CurrentSegmentPosition);
            return data;
        }
        
        /// <summary>
        /// majorSave picks the repository slot: true reads the save written at major ports, false
        /// the regular one.
        /// </summary>
        public void LoadSave(string lineageFolderName, bool majorSave)
        {
            if (lineageFolderName == null)
            {
                // Only null is rejected here; an empty or unknown folder name goes on to the
                // repository.
                throw (new InvalidEnumArgumentException("lineageFolderName cannot be null"));
            }

            SkylessCharacter save = _characterRepository.LoadCharacter(majorSave, lineageFolderName);

            SetCurrentCharacter(save);
            // The folder name is stamped onto the loaded character so later Save calls write back
            // to the same folder.
            CurrentCharacter.LineageFolderName = lineageFolderName;
            
            // Example: a character saved with Hull 0 or less comes back at HULL_RESET_IF_DEAD,
            // that is 7.
            if (CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull()) <= 0)
            {
                CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), HULL_RESET_IF_DEAD);
            }

            // Scout is read as an effective level, which may include more than the stored base
            // level.
            int scout = CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Scout());

            if (scout > 0)
            {
                // Applies the negated effective level as an explicit level, so an effective Scout
                // of 3 is applied as -3; zero or below is left alone.
                CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Scout(), -scout);
            }
            
            // this perhaps seems like unnecessary computation overhead, but it makes more sense to calculate this
            // locally
            EnsureOccupiedHoldSetCorrectly();
            // Runs after the hold count and quality changes above, so enhancements are evaluated
            // against the final state of the loaded character.
            CurrentCharacter.ReevaluateEnhancements();
        }

        /// <summary>
        /// Same null guard as LoadSave, but returns the loaded character without making it current
        /// or applying any load-time adjustments.
        /// </summary>
        public SkylessCharacter GetSave(string lineageFolderName, bool majorSave)
        {
            if (lineageFolderName == null)
            {
                throw (new InvalidEnumArgumentException("lineageFolderName cannot be null"));
            }
            
            return _characterRepository.LoadCharacter(majorSave, lineageFolderName);
        }
        
        /*
         * Load the most recent save file, and commit it to being the current character
         */
        public void LoadMostRecentSave()
        {
            // Uses the regular (non-major) slot of whichever folder the repository reports as most
            // recent.
            LoadSave(_characterRepository.GetMostRecentSaveName(), false);

            // The Hull, Scout, hold and enhancement steps run again here after LoadSave has
            // already applied them to the same character.
            if (CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Hull()) <= 0)
            {
                CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), HULL_RESET_IF_DEAD);
            }

            int scout = CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Scout());
            
            if (scout > 0)
            {
                CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Scout(), -scout);
            }

            EnsureOccupiedHoldSetCorrectly();
            CurrentCharacter.ReevaluateEnhancements();
        }

        public string ReturnMostRecentLineageFolderName()
        {
            return _characterRepository.GetMostRecentSaveName();
        }

        public SkylessCharacter GetMostRecentSave()
        {
            // Goes through GetSave, so a null name from the repository throws there and nothing
            // becomes current.
            return GetSave(_characterRepository.GetMostRecentSaveName(), false);
        }
        
        /*
         * Save using the current character
         */
        public void Save(bool majorPort)
        {
            // A null current character throws below rather than writing nothing.
            if (_currentCharacter != null)
            {
                // At a major port the character is written to the major slot first; the regular
                // slot is written every time.
                if (majorPort)
                {
                    _characterRepository.SaveOrUpdate(CurrentCharacter, true, CurrentCharacter.LineageFolderName);
                }

                _characterRepository.SaveOrUpdate(CurrentCharacter, false, CurrentCharacter.LineageFolderName);
            }
            else
            {
                throw (new Exception("Tried to save character when it was null"));
            }
        }

        /// <summary>
        /// Works on the stored regular save, not on CurrentCharacter, so any unsaved changes in
        /// memory are not included.
        /// </summary>
        public void MarkPlayerAtDeathScreen(string lineageFolder)
        {
            SkylessCharacter character = GetSave(lineageFolder, false);
            character.AwaitingChoices = true;
            // Writes back only to the regular slot; the major save is left untouched.
            _characterRepository.SaveOrUpdate(character, false, lineageFolder);
        }

        /*
         * Create a new character and set default data
         * Sets the new character to be the current character
         */
        public SkylessCharacter CreateCharacter(string characterName, bool legacyMode, bool skipPersona)
        {
            // Starts from an empty character; qualities come from the persona below unless
            // skipPersona is set.
            SkylessCharacter character = new SkylessCharacter
            {
                Name = characterName,
                User = new User("New User"),
            };
            
            character.LegacyMode = legacyMode;

            if (!skipPersona)
            {
                // The default persona's quality effects must be applied before the Hull and Crew
                // lines below, because those read MaxHull and Quarters.
                Persona persona = _personaRepository.Get(_configuration.DefaultPersona);
                persona.BestowQualityEffects(character);
            }

            // Every new character starts in the setting and area whose ids come from
            // configuration.
            character.Setting = _settingRepository.Get(_configuration.HighWildernessSettingId);
            character.CurrentArea = _areaRepository.Get(_configuration.HighWildernessAreaId);

            if (!skipPersona)
            {
                // Fills Hull up to MaxHull and Crew up to Quarters, e.g. MaxHull 5 and Quarters 8
                // give Hull 5 and Crew 8.
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), character.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()));
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Crew(), character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()));
            }

            // Every new character starts with 20 actions.
            character.Actions = 20;

            character.GeneratedWorld = _worldGenerator.GenerateNewWorld();
            
            // Slots come from the equipment service and are copied into a new list owned by this
            // character.
            character.Slots = _equipmentService.GetSlots().ToList();  

            List<IEquipment> equipment = _equipmentService.GetUnslottedEquipment(character).ToList();

            if (!skipPersona)
            {
                // Reads the possession for the current locomotive quality and takes its
                // EquippedPossession, which is null when nothing is equipped.
                CharacterQPossession locoPossession =
                    character.QualitiesPossessedDictionary()[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession;
                if (locoPossession != null)
                {
                    // Random.Range with int arguments excludes the upper bound, so any index from
                    // 0 to Length - 1 can be chosen.
                    locoPossession.Name =
                        LocomotiveConstants.StartingNames[
                            UnityEngine.Random.Range(0, LocomotiveConstants.StartingNames.Length)];
                }
            }
            
            // The character is made current only after all defaults are in place, so the slot
            // check and derived-quality rebuild see the finished state.
            SetCurrentCharacter(character);
            return character;
        }

        public IEquipment ReturnScoutEquipment(SkylessCharacter character)
        {
            List<IEquipment> equipment = _equipmentService.GetUnslottedEquipment(character).ToList();
            // Returns the first unslotted scout item in the order the equipment service gives, or
            // null if there is none.
            return equipment.FirstOrDefault(x => x.AssociatedQuality.Category == Category.Scout);
        }
        
        public IEquipment ReturnFirstSmallWeapon(SkylessCharacter character)
        {
            List<IEquipment> equipment = _equipmentService.GetUnslottedEquipment(character).ToList();
            // Same as the scout lookup, but for the small-weapon category.
            return equipment.FirstOrDefault(x => x.AssociatedQuality.Category == Category.SmallWeapon);
        }

        public void AssignStartingWeapons()
        {
            // Works on unslotted equipment only, so items already in a slot are not moved.
            List<IEquipment> equipment = _equipmentService.GetUnslottedEquipment(CurrentCharacter).ToList();
            if (equipment.Any())
            {
                // Small and large weapons are kept together in the order the equipment service
                // returned them.
                List<IEquipment> onlyWeapons = equipment.Where(x => x.AssociatedQuality.Category == Category.SmallWeapon 
                                                                    || x.AssociatedQuality.Category == Category.LargeWeapon).ToList();
                if (onlyWeapons.Count > 0)
                {
                    // The first weapon goes to the first active Primary slot and the second to the
                    // first active Secondary slot; any further weapons stay unslotted.
                    CurrentCharacter.TryEquip(CurrentCharacter.AvailableSlots.FirstOrDefault(x => x.Type == SlotType.Primary && x.Active), onlyWeapons[0]);
                }

                if (onlyWeapons.Count > 1)
                {
                    CurrentCharacter.TryEquip(CurrentCharacter.AvailableSlots.FirstOrDefault(x => x.Type == SlotType.Secondary && x.Active), onlyWeapons[1]);
                }

                // The scout item is equipped only when both an active scout slot and a scout item
                // exist.
                Slot scoutSlot = CurrentCharacter.AvailableSlots.FirstOrDefault(x => x.Category == Category.Scout && x.Active);
                IEquipment scoutEquipment = equipment.FirstOrDefault(x => x.AssociatedQuality.Category == Category.Scout);
                if (scoutSlot!=null && scoutEquipment!=null)
                {
                    CurrentCharacter.TryEquip(CurrentCharacter.AvailableSlots.FirstOrDefault(x => x.Category == Category.Scout && x.Active), scoutEquipment);
                }
            }
        }

        public void EnsureCorrectSlotsAreActive()
        {
            // Forwards to the equipment service, which was given this service in the constructor
            // and acts on its current character.
            _equipmentService.EnsureLocoAndCharacterSlotsMatch();
        }
        
        public void CreateNewSave(string characterName, bool legacyMode, string tutorialCharacterLineageFolder, bool tutorialCharacter)
        {
            // A tutorial character skips the default persona, so the tutorial persona below
            // supplies its starting qualities instead.
            SkylessCharacter character = CreateCharacter(characterName, legacyMode, tutorialCharacter);

            // The tutorial character's folder is reused when one is given; otherwise the
            // repository provides a fresh folder.
            string newLineageFolder = string.IsNullOrEmpty(tutorialCharacterLineageFolder)
                ? _characterRepository.GetNewLineageFolder()
                : tutorialCharacterLineageFolder;
            
            character.LineageFolderName = newLineageFolder ;
            
            if (tutorialCharacter)
            {
                Persona persona = _personaRepository.Get(_configuration.TutorialPersona);
                persona.BestowQualityEffects(character);
            }
            
            // For non-tutorial characters Hull and Crew are filled to MaxHull and Quarters again
            // after the folder is assigned.
            if (!tutorialCharacter)
            {
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Hull(), character.GetEffectiveQualityLevel(_wellKnownQualityProvider.MaxHull()));
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.Crew(), character.GetEffectiveQualityLevel(_wellKnownQualityProvider.Quarters()));
            }

            if (tutorialCharacter)
            {
                // Marks the character as inside the tutorial at stage 1 and sets its starting
                // gauges and vessel name from configuration.
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.InTutorial(), 1);
                character.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.TutorialStage(), 1);
                character.PercentageThroughFuel = _configuration.StartingFuelGauge;
                character.PercentageThroughSupply = _configuration.StartingSuppliesGauge;
                character.QualitiesPossessedDictionary()[_wellKnownQualityProvider.CurrentLocomotive()].EquippedPossession.Name =
                    _configuration.StartingVesselName;
                // Shared game state is flagged so other code knows the tutorial is being entered.
                _gameState.EnteringTutorial = true;
            }

            character.FirstCaptain = true;

            // Replaces the world generated in CreateCharacter with a new one before the first
            // write.
            character.GeneratedWorld = _worldGenerator.GenerateNewWorld();
            // Both the regular and major slots are written, so either load path can find this
            // save.
            _characterRepository.SaveOrUpdate(character, false, character.LineageFolderName);
            
            _characterRepository.SaveOrUpdate(character, true, character.LineageFolderName);

            // CreateCharacter has already made this character current, so
            // CurrentCharacter.LineageFolderName is the folder just assigned.
            SaveAvatar(CurrentCharacter.LineageFolderName);
        }
        
        public void SaveAvatar(string lineageFolder)
        {
            // Every new save gets the same default avatar, loaded from Resources and written as
            // PNG bytes into the lineage folder.
            Texture2D avatar = Resources.Load<Texture2D>("PriderelIcons/avatar_default2");
            string saveFolder = $"characterrepository/{lineageFolder}/avatar.png";
            _fileHelper.SaveBinary(avatar.EncodeToPNG(), saveFolder);
        }
        
        public Texture2D LoadAvatar(string lineageFolder)
        {
            // Reads the PNG from the same path SaveAvatar writes.
            string saveFolder = $"characterrepository/{lineageFolder}/avatar.png";
            byte[] values = _fileHelper.ReadBinary(saveFolder);
            Texture2D avatarTexture = new Texture2D(300, 300);
            // LoadImage replaces the 300x300 placeholder with the decoded image at its own size.
            avatarTexture.LoadImage(values);
            return avatarTexture;
        }
        
        public void AddRecentHiddenMustEvent(string title)
        {
            // Older saves may have no event list, so one is created when needed.
            if (CurrentCharacter.RecordedEvents == null)
            {
                CurrentCharacter.RecordedEvents = new List<SkylessCharacter.RecentEvents>();
            }
            
            // Each entry records the current Date quality level with the given title.
            CurrentCharacter.RecordedEvents.Add(new SkylessCharacter.RecentEvents(CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Date()), title));

            // Keeps at most seven events: adding an eighth removes the oldest, which sits at index
            // 0.
            if (CurrentCharacter.RecordedEvents.Count > 7)
            {
                CurrentCharacter.RecordedEvents.RemoveAt(0);
            }
        }
        
        #region These functions are the second and third pass versions of the better equipment system

        /*
         * This function is an unfortunate hack to fix a withdrawing and dropping bug where people could
         * run out of space in their holds.
         * To do so, we're going to count the contraband and goods in the holds,
         * rather than the hold itself being the gatekeeper.
         */
        private void EnsureOccupiedHoldSetCorrectly()
        {
            // Each possession whose quality matches any owned equipment item adds its full level
            // to the hold count.
            IEnumerable<IEquipment> allEquipment = _equipmentService.ReturnAllOwnedEquipment(CurrentCharacter);
            IEnumerable<CharacterQPossession> equipment = _currentCharacter.QualitiesPossessedList.Where(x =>
                allEquipment.Any(p => p.AssociatedQuality == x.AssociatedQuality));

            int equipmentCount = 0;
            
            foreach (CharacterQPossession possession in equipment)
            {
                equipmentCount += possession.Level;
            } 
            
            // Goods and Contraband possessions are counted on top of the equipment.
            List<PossessionPresentation> goodsHolds =
                GetPossessionsForCategories(Category.Goods, Category.Contraband);

            foreach (PossessionPresentation currentEffect in goodsHolds)
            {
                equipmentCount += currentEffect.Level;
            }
            
            // The total is written as an explicit level, e.g. two equipment items at level 1 plus
            // 5 goods give OccupiedHold 7.
            CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.OccupiedHold(), equipmentCount);
        }

        /*
         * This function is tied to Event 12960 in NW2:
         * When we change Port groups, this will ensure that we'll still see the ports in that group we've visited before,
         * and none of the ones we haven't.
         */
        public void EnsureCorrectVisitorQualityIsSet()
        {
            // The region comes from the generated world, so GetCurrentRegion must resolve for the
            // current position.
            WorldRegion worldRegion = CurrentCharacter.GeneratedWorld.GetCurrentRegion().WorldRegion;
            
            // First each Visitor quality is reduced to a flag: any positive level becomes 1 and
            // anything else 0.
            CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.VisitorAlbion(),
                CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.VisitorAlbion()) > 0 ? 1 : 0);
            CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.VisitorBlueKingdom(),
                CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.VisitorBlueKingdom()) > 0 ? 1 : 0);
            CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.VisitorEleutheria(),
                CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.VisitorEleutheria()) > 0 ? 1 : 0);
            CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.VisitorReach(),
                CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.VisitorReach()) > 0 ? 1 : 0);

            // Then the region the character is in is raised to 10, which marks it as the current
            // region above the visited ones at 1; a region outside these four cases raises none.
            switch (worldRegion)
            {
                case WorldRegion.Albion:
                    CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.VisitorAlbion(), 10);
                    break;
                case WorldRegion.BlueKingdom:
                    CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.VisitorBlueKingdom(), 10);
                    // Entering the Blue Kingdom also sets the spawn timer to 12 past the current
                    // Date, e.g. Date 40 gives 52, and sets the spawn state to 1.
                    CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.BkSpawnTimer(), CurrentCharacter.GetEffectiveQualityLevel(_wellKnownQualityProvider.Date()) + 12);
                    CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.BkSpawnState(), 1);
                    break;
                case WorldRegion.Eleutheria:
                    CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.VisitorEleutheria(), 10);
                    break;
                case WorldRegion.Reach:
                    CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.VisitorReach(), 10);
                    break;
            }
        }

        #endregion

        #region These functions are for sorting data for the UI

        /// <summary>
        /// Wraps the equipped possession held under the given quality, such as the item in a slot,
        /// rather than the quality's own possession.
        /// </summary>
        public PossessionPresentation GetEquippedQuality(Quality quality)
        {
            CharacterQPossession characterQPossession = CurrentCharacter.QualitiesPossessedDictionary()[quality];
            return (new PossessionPresentation(characterQPossession.EquippedPossession, CurrentCharacter,
                _storyFormatter));
        }
        
        public List<PossessionPresentation> GetPossessionsForSlot(Quality quality)
        {
            // Lists every equippable possession that is assigned to the given slot quality,
            // whether or not it is equipped.
            return CurrentCharacter.QualitiesPossessedList.Where(x => x.AssociatedQuality.IsEquippable && x.AssociatedQuality.AssignToSlot == quality)
                .Select(x => new PossessionPresentation(x, CurrentCharacter, _storyFormatter))
                .ToList();
        }
        
        public PossessionPresentation GetQuality(Quality quality)
        {
            return new PossessionPresentation(CurrentCharacter.QualitiesPossessedDictionary()[quality], CurrentCharacter,
                _storyFormatter);
        }
        
        /// <summary>
        /// Matches a possession when its category is any of the given ones; with no categories the
        /// list is empty.
        /// </summary>
        public List<PossessionPresentation> GetPossessionsForCategories(params Category[] categories)
        {
            return CurrentCharacter.QualitiesPossessedList.Where(x => categories.Contains(x.AssociatedQuality.Category))
                .Select(x => new PossessionPresentation(x, CurrentCharacter, _storyFormatter))
                .ToList();
        }

        public List<PossessionPresentation> CreatePossessionPresentationForUnslottedEquipment(
            Dictionary<int, int> unslottedEquipment)
        {
            List<PossessionPresentation> possessions = new List<PossessionPresentation>();
            
            foreach (KeyValuePair<int, int> entry in unslottedEquipment)
            {
                // Each dictionary key is a quality id and each value a count; the count replaces
                // the presentation's Level, e.g. {101: 3} gives the possession for quality 101
                // shown at level 3.
                CharacterQPossession currentPossession = CurrentCharacter.QualitiesPossessedList.FirstOrDefault(x => x.AssociatedQuality.Id == entry.Key);
                PossessionPresentation currentEffect =
                    new PossessionPresentation(currentPossession, CurrentCharacter, _storyFormatter);
                currentEffect.Level = entry.Value;
                possessions.Add(currentEffect);
            }

            return possessions;
        }

        public List<PossessionPresentation> GetObjectivesForQuest(int questId)
        {
            // ParentQuality is checked for null before its Id is read, so objectives without a
            // parent quest are skipped.
            return CurrentCharacter.QualitiesPossessedList.Where(x => 
                                        x.AssociatedQuality.Category == Category.Objective
                                        && x.AssociatedQuality.ParentQuality != null 
                                        && x.AssociatedQuality.ParentQuality.Id == questId)
                                    .Select(x => new PossessionPresentation(x, CurrentCharacter, _storyFormatter))
                                    .ToList();
        }
        
        public List<PossessionPresentation> GetCharacterFacets()
        {
            // The tag match is exact and case-sensitive.
            return CurrentCharacter.QualitiesPossessedList.Where(x => 
                                        x.AssociatedQuality.Tag == "Facets")
                                    .Select(x => new PossessionPresentation(x, CurrentCharacter, _storyFormatter))
                                    .ToList();
        }
        
        public IEquipment GetArmament(SlotType type)
        {
            // Returns the item in the first weapon slot of the given type, or null when no such
            // slot exists.
            return _currentCharacter.AvailableSlots.Where(slot =>
                EquipmentHelper.IsForWeapon(slot) && slot.Type == type).Select(slot => slot.EquippedItem).FirstOrDefault();
        }
        #endregion

        #region Update Character

        // data refresh when the correct Quality tallies don't align. used in testing characters
        private void RecalculateDQs()
        {
            // Maps each derived quality to its expected level, built from the aspects of the
            // qualities the character holds.
            Dictionary<Quality, int> correctDQs = new Dictionary<Quality, int>();
            
            // Only possessions with a level above zero contribute.
            foreach (var item in CurrentCharacter.QualitiesPossessedDictionary().Where(x => x.Value.Level > 0))
            {
                foreach (AspectQPossession aspect in item.Key.QualitiesPossessedList)
                {
                    if (correctDQs.ContainsKey(aspect.AssociatedQuality))
                    {
                        // Each aspect adds its level times the owner's effective level, e.g. an
                        // aspect at 3 on a quality at effective level 2 adds 6.
                        correctDQs[aspect.AssociatedQuality] = correctDQs[aspect.AssociatedQuality] + (aspect.Level * item.Value.EffectiveLevel);
                    }
                    else
                    {
                        correctDQs.Add(aspect.AssociatedQuality, (aspect.Level * item.Value.EffectiveLevel));
                    }
                }
            }

            foreach (var correctItem in correctDQs)
            {
                bool qualityAdded = false;
                
                // A derived quality the character lacks is first acquired at level 1, and
                // qualityAdded records that this 1 is present.
                if (!CurrentCharacter.QualitiesPossessedDictionary().ContainsKey(correctItem.Key))
                {
                    CurrentCharacter.AcquireQualityAtExplicitLevel(correctItem.Key, 1);
                    qualityAdded = true; // this ensures we don't get a double calculation error
                }
                
                // Qualities that already match the expected total are left as they are.
                if (correctItem.Value != CurrentCharacter.QualitiesPossessedDictionary()[correctItem.Key].Level)
                {
                    /*
                     * This resets the number of DQs a character has if too many have accidentally
                     * accumulated. 
                     * These are all now calculation not assignment
                     */
                    int qualityToReturn =
                        CurrentCharacter.QualitiesPossessedDictionary()[correctItem.Key].Level - correctItem.Value;

                    // Without a fresh add, both branches set the level to the expected total. With
                    // a fresh add, the result depends on the level the acquire left behind.
                    if (qualityToReturn >= 0)
                    {
                        if (qualityAdded)
                        {
                            CurrentCharacter.QualitiesPossessedDictionary()[correctItem.Key].Level =
                                qualityToReturn + correctItem.Value - 1;
                        }
                        else
                        {
                            CurrentCharacter.QualitiesPossessedDictionary()[correctItem.Key].Level =
                                correctItem.Value;
                        }
                    }
                    else if (qualityToReturn < 0)
                    {
                        if (qualityAdded)
                        {
                            // Trace with the acquire leaving level 1 and an expected total of 6:
                            // the difference 1 - 6 is -5, so this branch sets 1 + 6 - 1 = 6.
                            CurrentCharacter.QualitiesPossessedDictionary()[correctItem.Key].Level =
                                CurrentCharacter.QualitiesPossessedDictionary()[correctItem.Key].Level + correctItem.Value - 1;
                        }
                        else
                        { 
                            CurrentCharacter.QualitiesPossessedDictionary()[correctItem.Key].Level =
                                correctItem.Value;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
