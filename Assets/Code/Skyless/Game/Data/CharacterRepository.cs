/*
 * Saves characters as serialized files in one folder per lineage under a fixed storage root. Each
 * folder holds a major autosave, a minor autosave and a small snippet file that save lists read.
 * Before writing, Dehydrate replaces resolved references (events, qualities, settings, areas,
 * equipment, prospects, bargains) with id-only stubs or plain id fields, changing the character in
 * place. Hydrate reverses this by looking each id up in the injected repositories, falling back to
 * the high-wilderness setting and area when none was saved. Hydrate then checks the generated
 * world against current geography. SaveOrUpdate runs dehydrate, write, snippet update and hydrate
 * in that order and returns the rehydrated object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Priderel.Core.Provider;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Interfaces;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using Skyless.Game.Data;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public class CharacterRepository : ICharacterRepository
    {
        private readonly IWorldProvider _worldProvider;
        private readonly IWorldDataRepository _worldDataRepository;
        private readonly IEventRepository _eventRepository;
        private readonly IQualityRepository _qualityRepository;
        private readonly IEquipmentLibrary _equipmentLibrary;
        private readonly ILogger _logger;
        private readonly ISettingRepository _settingRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IDomicileRepository _domicileRepository;
        private readonly IProspectRepository _prospectRepository;
        private readonly IBargainRepository _bargainRepository;
        private readonly IConfiguration _configuration;
        private readonly IFileHelper _fileHelper;
        private readonly IJsonSerializer _jsonSerializer;
        private readonly IGameState _gameState;
        private readonly IWorldGenerator _worldGenerator;
        /// <summary>
        /// Relative root shared by every save path; each lineage gets its own subfolder below it,
        /// e.g. characterrepository/Lineage-2.
        /// </summary>
        private const string STORAGE_ROOT = "characterrepository";
        /// <summary>
        /// Base names of the files kept in each lineage folder; each is completed with the
        /// serializer's FileExtension wherever a path is built.
        /// </summary>
        private const string SNIPPET_NAME = "saveSnippet";
        private const string MAJOR_SAVE_NAME = "autosave_m";
        private const string MINOR_SAVE_NAME = "autosave_s";
        /// <summary>
        /// Lineage folder name pattern; GetNewLineageFolder fills it with a counter, giving e.g.
        /// Lineage-4.
        /// </summary>
        private const string SaveFolderNameFormat = "Lineage-{0}";

        public CharacterRepository(
            IFileHelper fileHelper,
            IJsonSerializer jsonSerializer,
            IWorldProvider worldProvider,
            IWorldDataRepository worldDataRepository,
            IEventRepository eventRepository,
            IQualityRepository qualityRepository,
            IEquipmentLibrary equipmentLibrary,
            ILogger logger,
            ISettingRepository settingRepository,
            IAreaRepository areaRepository,
            IDomicileRepository domicileRepository,
            IProspectRepository prospectRepository,
            IBargainRepository bargainRepository,
            IConfiguration configuration,
            IGameState gameState,
            IWorldGenerator worldGenerator)
        {
            _worldProvider = worldProvider;
            _worldDataRepository = worldDataRepository;
            _eventRepository = eventRepository;
            _qualityRepository = qualityRepository;
            _equipmentLibrary = equipmentLibrary;
            _logger = logger;
            _settingRepository = settingRepository;
            _areaRepository = areaRepository;
            _domicileRepository = domicileRepository;
            _prospectRepository = prospectRepository;
            _bargainRepository = bargainRepository;
            _configuration = configuration;
            _fileHelper = fileHelper;
            _jsonSerializer = jsonSerializer;
            _gameState = gameState;
            _worldGenerator = worldGenerator;

        }

        public SkylessCharacter SaveOrUpdate(SkylessCharacter character, bool majorSave, string lineageFolder)
        {
            // Dehydrate replaces AtEvent with an id-only stub and Hydrate fetches a fresh instance
            // from the repository, so the original instance is kept here and put back afterwards.
            var eventBackup = character.AtEvent;

            var directoryName = STORAGE_ROOT + "/" + lineageFolder;



            // majorSave picks autosave_m over autosave_s, so a major save goes to
            // characterrepository/<lineageFolder>/autosave_m followed by the serializer's
            // extension.
            var filenameSuffix = (majorSave ? MAJOR_SAVE_NAME : MINOR_SAVE_NAME) + _jsonSerializer.FileExtension;
            var filename = directoryName + "/" + filenameSuffix;



            // Dehydrate changes the passed character itself, so from here until Hydrate below the
            // caller's object holds only stubs and ids.
            _jsonSerializer.SerializeToStream(filename, Dehydrate(character));

            // Stamps the lineage folder with the game clock so the folder's modification time
            // reflects this save.
            _fileHelper.SetLastWriteTimeOnDirectory(directoryName, Clock.Instance.Now());

            // The snippet is built from the dehydrated character, whose stubs still carry the ids
            // SnippetSaveOrUpdate looks up.
            SnippetSaveOrUpdate(character, directoryName);

            /* Hydrate for memory */
            var retCharacter = Hydrate(character);
            // With no event before saving, AtEvent stays as Hydrate left it, which is null.
            if (eventBackup != null)
            {
                retCharacter.AtEvent = eventBackup;
            }

            return retCharacter;
        }

        /// <summary>
        /// Writes a snippet for every lineage folder that lacks one, then returns the full sorted
        /// snippet list from ReturnAllSnippets.
        /// </summary>
        public List<SaveFileSnippet> EnsurePresenceOfSnippets()
        {
            var saveFolders = _fileHelper.GetFoldersInFolder(STORAGE_ROOT);
            var createdCounter = 0;
            foreach (var saveFolder in saveFolders)
            {

                if (!_fileHelper.FileOrDirectoryExists(SnippetFilename(saveFolder))) //If No snippet Exists
                {
                    // The most recently modified file is taken as that folder's freshest save.
                    var mostRecentFolder = _fileHelper.GetMostRecentlyModifiedFileInPath(saveFolder);

                    // Only a file whose path contains one of the autosave names is read; a folder
                    // whose newest file is anything else is skipped and stays without a snippet.
                    if (mostRecentFolder.FullName.Contains(MAJOR_SAVE_NAME) || mostRecentFolder.FullName.Contains(MINOR_SAVE_NAME)) //VALIDITY CHECK!
                    {
                        createdCounter++;
                        // The character is read without Hydrate; SnippetSaveOrUpdate needs only
                        // the ids and names that the saved form keeps.
                        var character = _jsonSerializer.DeserializeFromStream<SkylessCharacter>(mostRecentFolder.FullName);
                        // The snippet is written next to the save file it was built from.
                        SnippetSaveOrUpdate(character, mostRecentFolder.DirectoryName);
                    }
                }
            }
            if (createdCounter > 0)
            {
                _logger.Log(createdCounter + " Snippets Created.");
            }
            return ReturnAllSnippets();
        }

        /// <summary>
        /// Reads the snippet in each directory under the storage root. Folders without one are left
        /// out, so the result can be empty. Snippets are returned newest first by SavedOn.
        /// </summary>
        public List<SaveFileSnippet> ReturnAllSnippets()
        {
            var savesRoot = _fileHelper.GetFullPath(STORAGE_ROOT);

            var directories = Directory.GetDirectories(savesRoot);
            var snippetList = new List<SaveFileSnippet>();

            foreach (var directory in directories)
            {
                // Removing the absolute root leaves this folder's part of the path. It is stored
                // as LineageFolderName and also used to rebuild the snippet path.
                var folderName = directory.Replace(savesRoot, string.Empty);
                if (_fileHelper.FileOrDirectoryExists(savesRoot + folderName + "/" + SNIPPET_NAME + _jsonSerializer.FileExtension))
                {
                    var snip = _jsonSerializer.DeserializeFromStream<SaveFileSnippet>(savesRoot + folderName + "/" + SNIPPET_NAME + _jsonSerializer.FileExtension);
                    snip.LineageFolderName = folderName;
                    snippetList.Add(snip);
                }
            }
            if (snippetList.Count > 0)
            {
                snippetList = snippetList.OrderByDescending(x => x.SavedOn).ToList();
            }


            return snippetList;
        }
        /// <summary>
        /// Reads the snippet for one folder given relative to the storage root. Returns null when
        /// it is missing, and unlike ReturnAllSnippets leaves LineageFolderName unset.
        /// </summary>
        public SaveFileSnippet ReturnSnippet(string path)
        {
            var savesRoot = _fileHelper.GetFullPath(STORAGE_ROOT);
            if (_fileHelper.FileOrDirectoryExists(savesRoot + path + "/" + SNIPPET_NAME + _jsonSerializer.FileExtension))
            {
                var snip = _jsonSerializer.DeserializeFromStream<SaveFileSnippet>(savesRoot + path + "/" + SNIPPET_NAME + _jsonSerializer.FileExtension);

                return snip;
            }

            return null;
        }
        public UnityEngine.Texture2D ReturnAvatarImage(string folderName)
        {
            return _fileHelper.LoadAvatarImage(folderName);

        }
        /// <summary>
        /// Counts the immediate subdirectories of the storage root, including ones that hold no
        /// snippet or save.
        /// </summary>
        public int SaveFolderCount()
        {

            var savesRoot = _fileHelper.GetFullPath(STORAGE_ROOT);

            var directories = Directory.GetDirectories(savesRoot);
            int i = 0;


            foreach (var directory in directories)
            {
                i += 1;
            }



            return i;
        }

        /// <summary>
        /// Writes the summary a save list shows: name, mode label, location, region, game version
        /// and save time; lineageFolder is the directory path the snippet file goes into.
        /// </summary>
        public void SnippetSaveOrUpdate(SkylessCharacter item, string lineageFolder)
        {
            var areaName = string.Empty;
            // In the high-wilderness area the location shown is the generated world's
            // LocationName; any other area takes its name from the area repository. CurrentArea
            // must be non-null.
            if (item.CurrentArea.Id == _configuration.HighWildernessAreaId)
            {
                areaName = item.GeneratedWorld.LocationName;
            }
            else
            {
                areaName = _areaRepository.Get(item.CurrentArea.Id).Name;
            }

            // SavedOn uses DateTime.Now rather than the game clock that SaveOrUpdate uses for the
            // folder time.
            var snip = new SaveFileSnippet
            {
                Name = item.Name,
                LegacyMode = item.LegacyMode ? "   (Legacy Mode)" : "   (Merciful Mode)",
                Location = areaName,
                Region = _worldDataRepository.GetRegionById(item.GeneratedWorld.CurrentRegionId),
                GameVersion = _configuration.GameVersion,
                SavedOn = DateTime.Now
            };
            _jsonSerializer.SerializeToStream(SnippetFilename(lineageFolder), snip);
        }
        /// <summary>
        /// Delegates to the file helper, which picks the most recently modified folder under the
        /// storage root.
        /// </summary>
        public string GetMostRecentSaveName()
        {
            return _fileHelper.GetMostRecentlyModifiedFolderByRoot(STORAGE_ROOT);
        }

        /// <summary>
        /// Converts the object graph to an id-only form for serialization, working in place and
        /// returning the same instance. The lists it walks (User's and the character's possessions,
        /// StoryletCards, Outfits, Slots) must be non-null, and each prospect and bargain needs its
        /// Setting and its Prospect or Bargain.
        /// </summary>
        protected SkylessCharacter Dehydrate(SkylessCharacter character)
        {
            // The world is not saved; Hydrate reattaches it from the world provider.
            character.World = null;

            if (character.AtEvent != null)
            {
                character.AtEvent = new Event(character.AtEvent.Id);
            }

            foreach (var userQPossession in character.User.QualitiesPossessedList)
            {
                userQPossession.AssociatedQuality = new Quality(userQPossession.AssociatedQuality.Id);
            }

            foreach (var characterQPossession in character.QualitiesPossessedList)
            {
                characterQPossession.AssociatedQuality = new Quality(characterQPossession.AssociatedQuality.Id);

                // An equipped possession's quality is stubbed as well, so the nested object is
                // saved with just its id.
                if (characterQPossession.EquippedPossession != null)
                {
                    characterQPossession.EquippedPossession.AssociatedQuality = new Quality(characterQPossession.EquippedPossession.AssociatedQuality.Id);
                }
            }

            if (character.Setting != null)
            {
                character.Setting = new Setting() { Id = character.Setting.Id };
            }

            if (character.CurrentArea != null)
            {
                character.CurrentArea = new Area() { Id = character.CurrentArea.Id };
            }

            if (character.CurrentDomicile != null)
            {
                character.CurrentDomicile = new Domicile() { Id = character.CurrentDomicile.Id };
            }

            foreach (var storyletCard in character.StoryletCards)
            {
                storyletCard.RootEvent = new Event(storyletCard.RootEvent.Id);
            }

            foreach (var outfit in character.Outfits)
            {
                foreach (var outfitItem in outfit.Items)
                {
                    if (outfitItem.Quality != null)
                    {
                        outfitItem.Quality = new Quality(outfitItem.Quality.Id);
                    }
                }
            }

            if (character.MantelpieceItem != null)
            {
                character.MantelpieceItem = new Quality(character.MantelpieceItem.Id);
            }

            if (character.ScrapbookStatus != null)
            {
                character.ScrapbookStatus = new Quality(character.ScrapbookStatus.Id);
            }

            // A filled slot is reduced to its item's quality id, which Hydrate resolves again
            // through the equipment library.
            foreach (var slot in character.Slots)
            {
                if (slot.EquippedItem != null)
                {
                    slot.EquipmentQualityId = slot.EquippedItem.AssociatedQuality.Id;
                    slot.EquippedItem = null;
                }
            }

            // BankedItems is keyed by Quality objects, so it is copied into an id-to-count map,
            // e.g. quality 12 with count 3 becomes {12: 3}; Add throws if two keys share an id.
            if (character.BankedItems != null)
            {
                character.SavedBankItems = new Dictionary<int, int>();
                foreach (var bankedItem in character.BankedItems)
                {
                    character.SavedBankItems.Add(bankedItem.Key.Id, bankedItem.Value);
                }
            }

            // Each prospect keeps its prospect only as ProspectId and its setting as an id stub;
            // Hydrate restores both from these.
            if (character.PlayerProspects != null)
            {
                foreach (var prospect in character.PlayerProspects)
                {
                    var setting = prospect.Setting.Id;

                    prospect.ProspectId = prospect.Prospect.Id;
                    prospect.Setting = null;
                    prospect.Setting = new Setting() { Id = setting };
                    prospect.Prospect = null;
                }
            }

            // Bargains are reduced the same way, keeping BargainId and a setting stub.
            if (character.PlayerBargains != null)
            {
                foreach (var bargain in character.PlayerBargains)
                {
                    var setting = bargain.Setting.Id;

                    bargain.BargainId = bargain.Bargain.Id;
                    bargain.Setting = null;
                    bargain.Setting = new Setting() { Id = setting };
                    bargain.Bargain = null;
                }
            }

            return character;
        }

        /// <summary>
        /// Resolves stored ids back to repository objects on the given instance and returns it;
        /// null input returns null. Most lookups that find nothing store null, but character
        /// qualities and CurrentArea keep what they had.
        /// </summary>
        protected SkylessCharacter Hydrate(SkylessCharacter character)
        {
            if (character == null)
            {
                return null;
            }

            // World always comes from the current provider, never from the file.
            character.World = _worldProvider.CurrentWorld();

            if (character.AtEvent != null)
            {
                var eventId = character.AtEvent.Id;
                character.AtEvent = _eventRepository.Get(character.AtEvent.Id);

                // If the event ID now references a branch, and not an event
                if (character.AtEvent == null)
                {
                    character.AtEvent = _eventRepository.Get(eventId);
                }

                // If the event ID references a paging event (with a branch containing proxy events and not an event)
                if (character.AtEvent == null)
                {
                    // If the id is not found as an event, all events are searched for a branch
                    // whose result events include it. That result is treated as a proxy and its
                    // LinkToEvent is loaded. If nothing is found, AtEvent stays null.
                    var parentEvent = _eventRepository.GetAll().FirstOrDefault(x =>
                        x.ChildBranches.Any(y => y.ResultEvents.Any(z => z.Id == eventId)));

                    if (parentEvent != null)
                    {
                        var nextLinkedEvent = parentEvent.ChildBranches.FirstOrDefault(x => x.ResultEvents.Any(y => y.Id == eventId));

                        if (nextLinkedEvent != null)
                        {
                            var proxyEvent = nextLinkedEvent.ResultEvents.FirstOrDefault(z => z.Id == eventId);

                            if (proxyEvent != null && proxyEvent.LinkToEvent != null)
                            {
                                character.AtEvent = _eventRepository.Get(proxyEvent.LinkToEvent.Id);

                            }
                        }

                    }
                }

            }

            // User possessions take the repository result even when it is null.
            if (character.User != null)
            {
                foreach (var userQPossession in character.User.QualitiesPossessedList)
                {
                    userQPossession.AssociatedQuality = _qualityRepository.Get(userQPossession.AssociatedQuality.Id);
                }
            }

            foreach (var characterQPossession in character.QualitiesPossessedList)
            {
                // The looked-up quality replaces the stub only when found; otherwise the stub with
                // its id is kept.
                var characterQpos = _qualityRepository.Get(characterQPossession.AssociatedQuality.Id);

                if (characterQPossession.AssociatedQuality == null)
                {
                    _logger.LogWarning("missing Quality: " + characterQPossession.AssociatedQuality.Id);
                }
                else if (characterQpos != null)
                {
                    characterQPossession.AssociatedQuality = characterQpos;
                }


                if (characterQPossession.EquippedPossession != null)
                {
                    // An InvalidOperationException from the lookup is logged and swallowed so
                    // loading goes on; the log message ties it to a possession equipped in more
                    // than one slot.
                    try
                    {
                        if (characterQPossession.EquippedPossession.AssociatedQuality == null)
                        {
                            _logger.LogWarning("qPos does not have an Associated Quality.");
                        }
                        else
                        {
                            characterQPossession.EquippedPossession.AssociatedQuality = _qualityRepository.Get(characterQPossession.EquippedPossession.AssociatedQuality.Id);
                        }
                    }
                    catch (InvalidOperationException ex)
                    {
                        _logger.LogWarning("Possession equipped to > 1 slots. Exception: " + ex.Message);
                    }
                }
            }

            // A save with no setting gets the configured high-wilderness setting.
            if (character.Setting != null)
            {
                character.Setting = _settingRepository.Get(character.Setting.Id);
            }
            else
            {
                character.Setting = _settingRepository.Get(_configuration.HighWildernessSettingId);
            }

            // The area is replaced only when the repository finds it. With no area saved, the
            // high-wilderness area is used, and if that lookup also fails CurrentArea stays null.
            if (character.CurrentArea != null)
            {
                var area = _areaRepository.Get(character.CurrentArea.Id);
                if (area != null)
                {
                    character.CurrentArea = area;
                }
            }
            else
            {
                var area = _areaRepository.Get(_configuration.HighWildernessAreaId);
                if (area != null)
                {
                    character.CurrentArea = area;
                }
            }

            if (character.CurrentDomicile != null)
            {
                character.CurrentDomicile = _domicileRepository.Get(character.CurrentDomicile.Id);
            }

            foreach (var storyletCard in character.StoryletCards)
            {
                storyletCard.RootEvent = _eventRepository.Get(storyletCard.RootEvent.Id);
            }

            foreach (var outfit in character.Outfits)
            {
                foreach (var outfitItem in outfit.Items)
                {
                    if (outfitItem.Quality != null)
                    {
                        outfitItem.Quality = _qualityRepository.Get(outfitItem.Quality.Id);
                    }
                }
            }

            if (character.MantelpieceItem != null)
            {
                character.MantelpieceItem = _qualityRepository.Get(character.MantelpieceItem.Id);
            }

            if (character.ScrapbookStatus != null)
            {
                character.ScrapbookStatus = _qualityRepository.Get(character.ScrapbookStatus.Id);
            }

            // EquipmentQualityId 0 marks an empty slot; any other id is resolved through the
            // equipment library.
            foreach (var slot in character.Slots)
            {
                if (slot.EquipmentQualityId != 0)
                {
                    slot.EquippedItem = _equipmentLibrary.GetByQualityId(slot.EquipmentQualityId);
                }
            }

            // Rebuilds the Quality-keyed bank from the saved id map; Add throws if a saved id
            // yields a null quality.
            if (character.SavedBankItems != null)
            {
                character.BankedItems = new Dictionary<Quality, int>();
                foreach (var bankedItem in character.SavedBankItems)
                {
                    character.BankedItems.Add(_qualityRepository.Get(bankedItem.Key), bankedItem.Value);
                }
            }

            if (character.PlayerProspects != null)
            {
                foreach (var prospect in character.PlayerProspects)
                {
                    prospect.Prospect = _prospectRepository.Get(prospect.ProspectId);
                    prospect.Setting = _settingRepository.Get(prospect.Setting.Id);
                    // DestinationSetting is optional and resolved only when present.
                    if (prospect.DestinationSetting != null)
                    {
                        prospect.DestinationSetting = _settingRepository.Get(prospect.DestinationSetting.Id);
                    }
                }
            }

            if (character.PlayerBargains != null)
            {
                foreach (var bargain in character.PlayerBargains)
                {
                    bargain.Bargain = _bargainRepository.Get(bargain.BargainId);
                    bargain.Setting = _settingRepository.Get(bargain.Setting.Id);
                }
            }
            HydrateGeneratedWorld(character);

            return character;
        }
        
        /// <summary>
        /// Rebuilds stale regions, recomputes each region's experience values and restores parent
        /// links. A region is stale when its Segments count differs from the ring count of its
        /// WorldRegion, e.g. 5 rings but 4 entries. A stale region is overwritten from seed data at
        /// the same index and then regenerated.
        /// </summary>
        private void HydrateGeneratedWorld(SkylessCharacter character)
        {
            for (int i = 0; i < character.GeneratedWorld.Regions.Count; i++)
            {
                // Regenerate Data for Cached GeneratedWorld if the rings don't match
                Region cachedRegion = character.GeneratedWorld.Regions[i];
                if (GeographyConstants.GetRings(cachedRegion.WorldRegion).Length != character.GeneratedWorld.Regions[i].Segments.Count)
                {
                    // cachedRegion still refers to the old object; its Id is compared below after
                    // Regions[i] has been overwritten.
                    RegionData regionFlagsSeedData = _worldDataRepository.GetRegion(cachedRegion);

                    character.GeneratedWorld.OverwriteRegion(regionFlagsSeedData, _configuration, i);
                    _worldGenerator.GenerateRegion(character.GeneratedWorld.Regions[i]);

                    // If the character was in the rebuilt region, the position is reset to (0,0)
                    // because the old layout no longer exists.
                    if(character.GeneratedWorld.CurrentRegionId == cachedRegion.Id)
                    {
                        character.GeneratedWorld.CurrentSegmentPosition = new SegmentPosition(0,0);

                    }

                }
            }


            // Experience values come from the world data repository and are set on every region,
            // stale or not.
            foreach (var region in character.GeneratedWorld.Regions)
            {
                region.RegionExplorationExp = _worldDataRepository.ReturnExplorationExpForRegion(region);
                region.MajorLabelExp = _worldDataRepository.ReturnMajorLabelExpForRegion(region);
                region.MinorLabelExp = _worldDataRepository.ReturnMinorLabelExpForRegion(region);
                foreach (var columnSegment in region.Segments)
                {
                    foreach (var segment in columnSegment)
                    {
                        // Back-references from segment to region and from scene to segment are set
                        // here on every load.
                        segment.ParentRegion = region;
                        if (segment.SkylessScene != null)
                        {
                            segment.SkylessScene.ParentSegment = segment;

                        }
                    }

                }

            }
        }
        
        /// <summary>
        /// The path is built by direct concatenation with no separator added, so LineageFolderName
        /// must begin with one to point inside the storage root; files and directory are then
        /// removed.
        /// </summary>
        public void Delete(SkylessCharacter character)
        {
            string path = STORAGE_ROOT + character.LineageFolderName;
            _fileHelper.DeleteFilesAndDirectory(path);
        }

        /// <summary>
        /// Starts at the folder count plus one and moves past names already taken, then creates the
        /// folder. E.g. with Lineage-1, Lineage-2 and Lineage-4 present, it tries Lineage-4, finds
        /// it taken and creates Lineage-5.
        /// </summary>
        public string GetNewLineageFolder()
        {
            var counter = _fileHelper.GetFoldersInFolder(STORAGE_ROOT).Count() + 1;
            while (_fileHelper.FileOrDirectoryExists(STORAGE_ROOT + "/" + string.Format(SaveFolderNameFormat, counter)))
            {
                counter++;
            }


            _fileHelper.EnsureDirectoryExists(STORAGE_ROOT + "/" + string.Format(SaveFolderNameFormat, counter));
            return string.Format(SaveFolderNameFormat, counter);
        }

        /// <summary>
        /// Returns null when the chosen autosave file is missing; otherwise the deserialized
        /// character is hydrated before it is returned.
        /// </summary>
        public SkylessCharacter LoadCharacter(bool majorSave, string lineageFolder)
        {

            var filename = (majorSave ? MAJOR_SAVE_NAME : MINOR_SAVE_NAME);

            var filePath = STORAGE_ROOT + "/" + lineageFolder + "/" + filename + _jsonSerializer.FileExtension;
            if (_fileHelper.FileOrDirectoryExists(filePath))
            {
                return Hydrate(_jsonSerializer.DeserializeFromStream<SkylessCharacter>(filePath));
            }
            return null;
        }

        /// <summary>
        /// Puts a newly generated world into a lineage's minor autosave, then saves the result as
        /// the major autosave.
        /// </summary>
        public void RegenerateWorld(string folder)
        {
            var filePath = STORAGE_ROOT + "/" + folder + "/autosave_s" + _jsonSerializer.FileExtension;
            // Reading the file as a plain key/value map lets the GeneratedWorld entry be replaced
            // without building a character first.
            var keyValues = _jsonSerializer.DeserializeFromStream<Dictionary<string, object>>(filePath);
            keyValues["GeneratedWorld"] = _worldGenerator.GenerateNewWorld();
            _jsonSerializer.SerializeToStream(filePath, keyValues);

            // The rewritten file is read again as a character and hydrated. SaveOrUpdate then
            // dehydrates it, writes autosave_m and the snippet, and hydrates it once more.
            var character = Hydrate(_jsonSerializer.DeserializeFromStream<SkylessCharacter>(filePath));

            SaveOrUpdate(character, true, folder);
        }



        /// <summary>
        /// Snippet path inside a lineage directory: &lt;dir&gt;/saveSnippet plus the serializer
        /// extension.
        /// </summary>
        private string SnippetFilename(string lineageDirectory)
        {
            return lineageDirectory + "/" + SNIPPET_NAME + _jsonSerializer.FileExtension;

        }
    }
}
