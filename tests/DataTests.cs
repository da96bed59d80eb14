/*
 * Each test gets its own temporary data directory and builds the content repositories by hand,
 * each after the ones it takes. Loading runs the repository manager's initialisation and pumps
 * EngineLoop frames until its callback fires, so no running player is needed. Saves go through a
 * CharacterRepository wired to these same repositories, so loaded references can be compared by
 * identity.
 */
using System;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.Provider;
using Priderel.Data;
using Skyless.Assets.Code.Priderel.Data;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using Skyless.Game.Data;
using UnityEngine;
using Xunit;

namespace Skyless.Tests
{
    // The shipped content (Assets/Content/*.json, converted into Resources/Content/*.bytes) and the saves,
    // through the game's repositories. Set SKYLESS_WRITE_CONTENT=1 to rewrite the shipped .bytes from the JSON.
    [Collection("Engine")]
    public class DataTests : IDisposable
    {
        /// <summary>
        /// Space-separated slugs of the content sets, each with one .json source and one .bytes
        /// file; the tests split this string wherever they need the list.
        /// </summary>
        private const string Slugs = "qualities areas events exchanges personas settings domiciles prospects bargains";
        /// <summary>
        /// The setting the tests use as the port: it has an exchange and a starting area, and a
        /// captain saved there shows New Winchester as the location.
        /// </summary>
        private const int PortSettingId = 106900;

        private readonly FileHelper _fileHelper = new FileHelper();
        private readonly ConsoleLogger _logger = new ConsoleLogger();
        /// <summary>
        /// Supplies the data directory, the game version, the persona ids and the High Wilderness
        /// ids.
        /// </summary>
        private readonly IConfiguration _configuration = Resources.Load<Configuration>("Configuration/Skyless Configuration");

        private QualityRepository _qualities;
        private EventRepository _events;
        private SettingRepository _settings;
        private AreaRepository _areas;
        private DomicileRepository _domiciles;
        private ProspectRepository _prospects;
        private BargainRepository _bargains;
        private PersonaRepository _personas;

        public DataTests()
        {
            // xUnit makes a new instance for each test, so each test resets EngineLoop and points
            // it at its own directory under the temp path, named by a new GUID.
            EngineLoop.Reset();
            EngineLoop.DataPath = Path.Combine(Path.GetTempPath(), "skyless-data-" + Guid.NewGuid().ToString("N"));
        }

        public void Dispose()
        {
            // xUnit calls this after each test; it removes the persistent data directory and
            // everything in it.
            Directory.Delete(Application.persistentDataPath, true);
        }

        [Fact]
        public void ShippedContentIsTheJsonSourceConvertedByTheGame()
        {
            var sourceDirectory = Path.Combine(RepositoryRoot(), "Assets", "Content");
            // Copies every JSON source into the data directory, where the converter reads it.
            _fileHelper.EnsureDirectoryExists(_configuration.DataDirectory);
            foreach (var slug in Slugs.Split(' '))
            {
                File.Copy(Path.Combine(sourceDirectory, slug + ".json"), _fileHelper.GetFullPath(_configuration.DataDirectory + "/" + slug + ".json"));
            }

            var jsonSerializer = new JsonSerializer(_fileHelper);
            var converter = new JsonToBinaryConverter(new JsonSerializationService(jsonSerializer, _configuration),
                new BinarySerializationService(_configuration, _fileHelper), _logger);
            // ConvertAll writes a .bytes file next to each JSON file, and each shipped file must
            // match it byte for byte.
            Assert.True(converter.ConvertAll().IsSuccess);

            var shipped = Path.Combine(RepositoryRoot(), "Assets", "Resources", "Content");
            foreach (var slug in Slugs.Split(' '))
            {
                var converted = _fileHelper.ReadBinary(_configuration.DataDirectory + "/" + slug + ".bytes");
                // With SKYLESS_WRITE_CONTENT set to 1, the shipped file is overwritten first, so
                // the comparison below then holds for that file.
                if (Environment.GetEnvironmentVariable("SKYLESS_WRITE_CONTENT") == "1")
                {
                    File.WriteAllBytes(Path.Combine(shipped, slug + ".bytes"), converted);
                }
                Assert.Equal(converted, File.ReadAllBytes(Path.Combine(shipped, slug + ".bytes")));
            }
        }

        [Fact]
        public void RepositoryManagerLoadsTheShippedContentAndEventQueriesAnswerFromIt()
        {
            var manager = LoadContent();

            Assert.True(manager.Ready);
            // Both lists are sorted before the comparison, so the manager may report its slugs in
            // any order.
            Assert.Equal(Slugs.Split(' ').OrderBy(x => x), manager.ReturnRespositorySlugs().OrderBy(x => x));
            Assert.True(File.Exists(_fileHelper.GetFullPath(_configuration.DataDirectory + "/events.bytes")));

            var fuel = _qualities.GetByName("Fuel");
            Assert.NotNull(fuel);
            Assert.Same(fuel, _qualities.Get(fuel.Id));

            var port = _settings.Get(PortSettingId);
            Assert.NotNull(port.Exchange);
            Assert.Contains(port.Exchange.Shops.SelectMany(x => x.Availabilities), x => x.Quality == fuel);

            var captain = NewCaptain();
            captain.Setting = port;
            captain.CurrentArea = _areas.Get(port.StartingArea.Id);
            // A captain in the port's starting area is expected to find A Dockside Wager, limited
            // to that area, among the always-root events, and no event of Must urgency among them.
            var stories = _events.GetAlwaysRootEventsForCharacter(captain);
            Assert.Contains(stories, x => x.LimitedToArea == captain.CurrentArea && x.Name == "A Dockside Wager");
            Assert.DoesNotContain(stories, x => x.Urgency == Priderel.Interfaces.Enums.Urgency.Must);

            // Event 271312 is expected to have four branches, each pointing back at that same
            // event object, and the first branch to offer the captain at least one twist.
            var facets = _events.GetBranchesGivenRootEventId(271312).ToList();
            Assert.Equal(4, facets.Count);
            Assert.All(facets, x => Assert.Same(_events.Get(271312), x.ParentEvent));
            Assert.NotEmpty(_events.GetFacetTwistBranches(271312, facets[0].Id, captain));
        }

        [Fact]
        public void ACaptainSavedByTheCharacterRepositoryLoadsBackEqualAndCanBeDeleted()
        {
            LoadContent();
            // Three arguments are passed as null; the saving, loading and deleting in this test
            // are expected to work without them.
            var repository = new CharacterRepository(_fileHelper, new JsonSerializer(_fileHelper), new WorldProvider(),
                new WorldDataRepository(_configuration), _events, _qualities, null, _logger, _settings, _areas, _domiciles,
                _prospects, _bargains, _configuration, null, null);

            var captain = NewCaptain();
            captain.Setting = _settings.Get(PortSettingId);
            captain.CurrentArea = _areas.Get(captain.Setting.StartingArea.Id);
            captain.AcquireQualityAtExplicitLevel(_qualities.GetByName("Fuel"), 7);
            captain.AcquireQualityAtExplicitLevel(_qualities.GetByName("Iron"), 3);
            captain.AtEvent = _events.Get(271312);

            var folder = repository.GetNewLineageFolder();
            // Saves twice into the same lineage folder, first with the flag true and then false; a
            // single snippet is still expected.
            repository.SaveOrUpdate(captain, true, folder);
            repository.SaveOrUpdate(captain, false, folder);

            var snippets = repository.EnsurePresenceOfSnippets();
            var snippet = Assert.Single(snippets);
            Assert.Equal("Captain Test", snippet.Name);
            Assert.Equal("New Winchester", snippet.Location);
            Assert.Equal(snippet.LineageFolderName, repository.GetMostRecentSaveName());
            // CharacterService.AttemptToLoadSave compares the snippet's version with the game's as System.Version.
            Assert.Equal(new Version(_configuration.GameVersion), new Version(snippet.GameVersion));

            // Loading is expected to link the setting, area, event and qualities back to the
            // repositories' own objects, which is why Same holds. It should also keep the
            // qualities in the order they were gained, so Fuel, gained first, comes back first.
            var loaded = repository.LoadCharacter(true, snippet.LineageFolderName);
            Assert.Equal(captain.Name, loaded.Name);
            Assert.Same(captain.Setting, loaded.Setting);
            Assert.Same(captain.CurrentArea, loaded.CurrentArea);
            Assert.Same(captain.AtEvent, loaded.AtEvent);
            Assert.Equal(
                captain.QualitiesPossessedList.Select(x => x.AssociatedQuality.Id + ":" + x.Level),
                loaded.QualitiesPossessedList.Select(x => x.AssociatedQuality.Id + ":" + x.Level));
            Assert.Same(_qualities.GetByName("Fuel"), loaded.QualitiesPossessedList[0].AssociatedQuality);

            // Delete is given a bare character that carries only the lineage folder name.
            // Afterwards no save folders remain, and loading that folder gives null.
            repository.Delete(new SkylessCharacter { LineageFolderName = snippet.LineageFolderName });
            Assert.Equal(0, repository.SaveFolderCount());
            Assert.Null(repository.LoadCharacter(true, snippet.LineageFolderName));
        }

        [Fact]
        public void TheIdsTheCodeNamesAreTheShippedContents()
        {
            LoadContent();
            var wellKnown = new SkylessWellKnownQualityProvider(_qualities);
            // Every method of IWellKnownQualityProvider that returns Quality must match its
            // quality's name, compared in lowercase with spaces removed, so a method MaxHull would
            // match a quality named "Max Hull". Invoke passes no arguments, so each such method is
            // taken to have none.
            foreach (var method in typeof(IWellKnownQualityProvider).GetMethods().Where(x => x.ReturnType == typeof(Quality)))
            {
                Assert.Equal(method.Name.ToLowerInvariant(), ((Quality)method.Invoke(wellKnown, null)).Name.Replace(" ", "").ToLowerInvariant());
            }
            // The configured High Wilderness ids must point at a setting and an area with that
            // name.
            Assert.Equal("The High Wilderness", _settings.Get(_configuration.HighWildernessSettingId).Name);
            Assert.Equal("The High Wilderness", _areas.Get(_configuration.HighWildernessAreaId).Name);

            // As CharacterService makes a new captain, and a tutorial one, from Configuration's personas.
            var captain = NewCaptain();
            _personas.Get(_configuration.DefaultPersona).BestowQualityEffects(captain);
            // The default persona is expected to give MaxHull 100 and Quarters 20.
            Assert.Equal(100, captain.GetEffectiveQualityLevel(wellKnown.MaxHull()));
            Assert.Equal(20, captain.GetEffectiveQualityLevel(wellKnown.Quarters()));

            var tutorial = NewCaptain();
            var tutorialPersona = _personas.Get(_configuration.TutorialPersona);
            tutorialPersona.BestowQualityEffects(tutorial);
            // The tutorial captain starts at the starting area of the tutorial persona's setting,
            // with InTutorial and TutorialStage at 1; the only Must root event it should then see
            // is Welcome Aboard.
            tutorial.Setting = tutorialPersona.Setting;
            tutorial.CurrentArea = tutorial.Setting.StartingArea;
            tutorial.AcquireQualityAtExplicitLevel(wellKnown.InTutorial(), 1);
            tutorial.AcquireQualityAtExplicitLevel(wellKnown.TutorialStage(), 1);
            Assert.Equal(new[] { "Welcome Aboard" }, _events.GetMustRootEventsForCharacter(tutorial).Select(x => x.Name));
        }

        private RepositoryManager LoadContent()
        {
            // Builds each repository after the ones it takes: qualities first, exchanges before
            // settings, and settings, areas and domiciles before events, so the shared instances
            // link across them.
            var binary = new BinarySerializationService(_configuration, _fileHelper);
            var jsonSerializer = new JsonSerializer(_fileHelper);
            var converter = new JsonToBinaryConverter(new JsonSerializationService(jsonSerializer, _configuration), binary, _logger);
            _qualities = new QualityRepository(binary, _logger);
            var exchanges = new ExchangeRepository(binary, _logger, _qualities);
            _settings = new SettingRepository(binary, _logger, exchanges);
            _areas = new AreaRepository(binary, _logger, _qualities);
            _domiciles = new DomicileRepository(_logger, binary);
            _events = new EventRepository(binary, _logger, _qualities, new WorldProvider(), _settings, _areas, _domiciles);
            _prospects = new ProspectRepository(binary, _logger, _qualities, _settings);
            _bargains = new BargainRepository(binary, _logger, _qualities);
            _personas = new PersonaRepository(binary, _logger, _settings, _qualities);

            var manager = new RepositoryManager(_events, _areas, exchanges, _settings, _qualities, _domiciles, _personas,
                converter, _configuration, _fileHelper, _logger, _prospects, _bargains);
            var ready = false;
            // Initialise reports readiness through the callback; EngineLoop is pumped one frame at
            // a time, up to 600 frames, until the callback has fired.
            manager.Initialise(() => ready = true);
            for (var frame = 0; frame < 600 && !ready; frame++)
            {
                EngineLoop.RunFrames(1);
            }
            Assert.True(ready);
            return manager;
        }

        private SkylessCharacter NewCaptain()
        {
            // A bare captain with a user and an empty generated world, enough for the saving and
            // the persona effects in these tests.
            return new SkylessCharacter { Name = "Captain Test", User = new User("Test User"), GeneratedWorld = new GeneratedWorld() };
        }

        private static string RepositoryRoot()
        {
            // Walks up from the test binaries' directory to the first directory holding
            // Skyless.sln; if none does, Parent ends as null and the loop throws a
            // NullReferenceException.
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(directory.FullName, "Skyless.sln")))
            {
                directory = directory.Parent;
            }
            return directory.FullName;
        }
    }
}
