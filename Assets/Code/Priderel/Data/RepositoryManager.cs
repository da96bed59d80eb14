/*
 * Coordinates the data repositories. Construction records whether an editor marker file exists
 * and, if the data directory is missing, copies each bundled resource into it as <slug>.bytes.
 * Initialise and InitialiseForResources subscribe to every repository's WhenLoaded, start each
 * Load, and complete the shared _ready subject once all have loaded; WhenReady relays that
 * completion. DownloadJson and ConvertJsonToBinary refresh content from DataRootDirectoryUrl.
 * Every operation walks the fixed list from Repositories.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.Config;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;
using UniRx;
using UnityEngine;
using IDatabaseRepository = Priderel.Core.DataInterfaces.IDatabaseRepository;

namespace Skyless.Assets.Code.Priderel.Data {
    public class RepositoryManager : IRepositoryManager {
        private readonly IEventRepository _eventRepository;
        private readonly IAreaRepository _areaRepository;
        private readonly IExchangeRepository _exchangeRepository;
        private readonly ISettingRepository _settingRepository;
        private readonly IQualityRepository _qualityRepository;
        private readonly IDomicileRepository _domicileRepository;
        private readonly IPersonaRepository _personaRepository;
        private readonly IJsonToBinaryConverter _jsonToBinaryConverter;
        private readonly IConfiguration _configuration;
        private readonly IFileHelper _fileHelper;
        private readonly ILogger _logger;
        private readonly IProspectRepository _prospectRepository;
        private readonly IBargainRepository _bargainRepository;
        /// <summary>
        /// This subject is only ever completed and never given values, so WhenReady subscribers
        /// react to OnCompleted. Under Rx rules, anyone who subscribes after completion is
        /// completed at once.
        /// </summary>
        private readonly Subject<object> _ready;
        
        const string VERSION = "version";
        const string EDITOR = "editor";

        public RepositoryManager(
            IEventRepository eventRepository,
            IAreaRepository areaRepository,
            IExchangeRepository exchangeRepository,
            ISettingRepository settingRepository,
            IQualityRepository qualityRepository,
            IDomicileRepository domicileRepository,
            IPersonaRepository personaRepository,
            IJsonToBinaryConverter jsonToBinaryConverter,
            IConfiguration configuration,
            IFileHelper fileHelper,
            ILogger logger,
            IProspectRepository prospectRepository,
            IBargainRepository bargainRepository
        ) {
            _eventRepository = eventRepository;
            _areaRepository = areaRepository;
            _exchangeRepository = exchangeRepository;
            _settingRepository = settingRepository;
            _qualityRepository = qualityRepository;
            _domicileRepository = domicileRepository;
            _personaRepository = personaRepository;
            _jsonToBinaryConverter = jsonToBinaryConverter;
            _configuration = configuration;
            _fileHelper = fileHelper;
            _logger = logger;
            _prospectRepository = prospectRepository;
            _bargainRepository = bargainRepository;
            _ready = new Subject<object>();
            // Because this runs in the constructor, creating the manager already does file IO and
            // may extract content.
            CheckExtracted();
        }

        private void CheckExtracted() {
            var mode = string.Empty;
                mode = "(Steam)";
            _logger.Log("Sunless Skies " + mode + " - Version " + _configuration.GameVersion);

            _configuration.EditorMode = CheckForEditorFile();

            if (!_fileHelper.FileOrDirectoryExists(_configuration.DataDirectory))
                Extract();
        }

        private bool CheckForEditorFile() {
            return _fileHelper.FileOrDirectoryExists(_configuration.DataDirectory + "/" + EDITOR + ".bytes");
        }
        
        private bool ShouldUpdateContent() {
            // A missing version file is first filled with the runtime version, so the check below
            // finds the versions equal and returns false. For example, runtime 1.4.2 with no file
            // gives no update.
            if (!_fileHelper.FileOrDirectoryExists(_configuration.DataDirectory + "/" + VERSION + ".bytes"))
                SaveVersionNumber(RuntimeVersionNumber());
            
            return CheckVersionNumber(ReadVersionNumber());
        }

        public void SaveVersionNumber(string versionNumber) {
            _fileHelper.SaveTextFile(versionNumber, _configuration.DataDirectory + "/" + VERSION + ".bytes");
        }
        public string ReadVersionNumber() {
            return _fileHelper.ReadTextFile(_configuration.DataDirectory + "/" + VERSION + ".bytes");
        }

        private bool CheckVersionNumber(string localVersionNumber) {
            var runtimeVersionNumber = RuntimeVersionNumber();
            var runtimeVersion = new Version(runtimeVersionNumber);
            var localVersion = new Version(localVersionNumber);
            int result = runtimeVersion.CompareTo(localVersion);
            // Runtime 1.4.2 against local 1.3.9 gives a result above 0, so the stored version is
            // overwritten and true is returned. The reverse case is only logged, but it also
            // returns true. Equal versions return false, and Version throws on malformed strings.
            if (result > 0) {
                Debug.Log("Extracting data files...");
                SaveVersionNumber(runtimeVersionNumber);
                return true;
            }
            if (result < 0) {
                _logger.Log("Players local data is from a newer version of the game than the executable they are running!");
                return true;
            }
            return false;
        }

        private string RuntimeVersionNumber() {
            var splitVersionStringParts = _configuration.GameVersion.Split('.');
            return splitVersionStringParts[0] + "." + splitVersionStringParts[1] + "." + splitVersionStringParts[2];
        }


        private IList<IDatabaseRepository> Repositories {
            get {
                // A new list is built on every access. Ready, Load and Clear therefore always run
                // in this order: events, areas, exchanges, qualities, settings, domiciles,
                // personas, prospects, bargains.
                return new IDatabaseRepository[] { _eventRepository, _areaRepository, _exchangeRepository, _qualityRepository, _settingRepository,
                    _domicileRepository, _personaRepository, _prospectRepository, _bargainRepository }.ToList();
            }
        }

        public void Extract() {
            Repositories.ForEach(x => {
                // Each slug needs a TextAsset at Content/<slug> under Resources. Otherwise the
                // cast yields null and reading bytes throws.
                var content = Resources.Load("Content/" + x.Slug);

                var bar = content as TextAsset;

                _fileHelper.SaveBinary(bar.bytes, _configuration.DataDirectory + "/" + x.Slug + ".bytes");
            });
        }
        public void DownloadAndConvertToBinary() {
            DownloadJson();
            ConvertJsonToBinary();
        }

        public void DownloadJson() {
            Repositories.ForEach(x => {
                // Marking each repository not ready first makes Ready report false until the data
                // is loaded again.
                x.Ready = false;
                var webClient = new WebClient { Encoding = Encoding.UTF8 };
                // The slug is appended directly to DataRootDirectoryUrl, so that URL must end with
                // a separator. Downloads run synchronously one after another, and an exception
                // stops the rest.
                var content = webClient.DownloadString(_configuration.DataRootDirectoryUrl + x.Slug + ".json");
                
                _fileHelper.SaveTextFile(content, _configuration.DataDirectory + "/" + x.Slug + ".json");
            });
        }
        
        
        public void ConvertJsonToBinary() {
            _jsonToBinaryConverter.ConvertAll();
        }

        public void Initialise() {
            Initialise(null);
        }
        
        public void Initialise(Action whenReady) {
            
            // When every repository is already ready, the callback runs at once, synchronously,
            // and nothing is reloaded.
            if (Ready) {
                if (whenReady != null)
                    whenReady();
                return;
            }

            if(whenReady != null)
                WhenReady.Subscribe(null, null, whenReady);
            
            // These subscriptions are set up before any Load call so that completions raised
            // during loading are observed. If any repository fails, the error is logged and _ready
            // is never completed, so whenReady does not run.
            Repositories.Select(x => x.WhenLoaded).WhenAll().Subscribe(
                x => { _ready.OnCompleted(); }, 
                x => { _logger.LogError(x.Message); }
            );
            
            Repositories.ForEach(x => x.Load());
        }

        public void InitialiseForResources(Action whenReady, Dictionary<string, BinaryReader> loadedResourceRequests) {
            // Unlike Initialise, there is no Ready check, so the repositories are always reloaded
            // from the supplied readers.
            if (whenReady != null)
                WhenReady.Subscribe(null, null, whenReady);
            
            Repositories.Select(x => x.WhenLoaded).WhenAll().Subscribe(
                _ => { _ready.OnCompleted(); }, 
                x => { _logger.LogError(x.Message); }
            );

            Repositories.ForEach(x => x.Load(ReturnResourceRequestForRepo(x.Slug, loadedResourceRequests)));
        }

        public List<string> ReturnRespositorySlugs() {
            var slugs = new List<string>();
            Repositories.ForEach(x => slugs.Add(x.Slug));
            return slugs;
        }

        private BinaryReader ReturnResourceRequestForRepo(string slug, Dictionary<string, BinaryReader> rr) {
            // A slug with no entry yields the default pair, so that repository's Load receives a
            // null reader.
            return rr.FirstOrDefault(x => x.Key == slug).Value;
        }

        public void Clear() {
            Repositories.ForEach(x => x.Clear());
        }


        public bool Ready => Repositories.All(x => x.Ready);

        /// <summary>
        /// Completion is delivered on the Unity main thread, so callbacks may run after the
        /// caller's current frame.
        /// </summary>
        public IObservable<object> WhenReady => _ready.AsObservable().ObserveOnMainThread();
    }
}
