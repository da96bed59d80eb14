/*
 * Adds a second index, from entity name to entity, on top of the base repository, so callers can
 * look entities up by name. Both load paths first let the base load, then fill the index by
 * scanning the base's Entities. Ready is true only once the base and this index have both
 * finished. The parameterless Load does its work on a new thread and returns at once, so callers
 * must poll Ready before using the repository. The reader overload runs on the caller's thread.
 * GetNamesAndIds deserializes again rather than reading the loaded entities.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;

namespace Priderel.Data.BaseClasses
{
    public abstract class RepositoryWithNameGet<T> : Repository<T>, IRepositoryWithNameGet<T> where T : EntityWithName
    {
        private readonly ILogger _logger;

        private readonly Dictionary<string, T> _entititiesByName;
        /// <summary>
        /// Set only after the name index has been filled, and combined with base readiness in
        /// Ready.
        /// </summary>
        private bool _ready;

        public override bool Ready
        {
            get { return base.Ready && _ready; }
        }

        protected RepositoryWithNameGet(ILogger logger) : base(logger)
        {
            _logger = logger;

            _entititiesByName = new Dictionary<string, T>();
        }

        /// <summary>
        /// Finds the indexed entity and returns what Get yields for its Id, not the stored
        /// instance. An unknown name gives null, and a null name makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        public T GetByName(string name)
        {
            EnsureReady();

            if (_entititiesByName.ContainsKey(name))
            {
                return Get(_entititiesByName[name].Id);
            }

            return null;
        }

        public override void Load()
        {
            new Thread(() =>
                           {
                               base.Load();

                               // Blocks until the base load reports ready, because the index is
                               // built from Entities.
                               while (!base.Ready)
                               {
                               }

                               foreach (var entity in Entities)
                               {
                                   // Null or empty names are left out of the index. When names
                                   // repeat, whichever entity is enumerated first keeps the entry
                                   // and later ones are skipped.
                                   if (!string.IsNullOrEmpty(entity.Value.Name))
                                   {
                                       if (_entititiesByName.ContainsKey(entity.Value.Name))
                                       {
                                           continue;
                                       }
                                       _entititiesByName.Add(entity.Value.Name, entity.Value);
                                   }
                               }

                               _ready = true;
                           }).Start();
        }

        public override void Load(BinaryReader br)
        {
            base.Load(br);

            // Same wait, readiness check and index build as the threaded Load, but run
            // synchronously.
            while (!base.Ready)
            {
            }

            foreach (var entity in Entities)
            {
                if (!string.IsNullOrEmpty(entity.Value.Name))
                {
                    if (_entititiesByName.ContainsKey(entity.Value.Name))
                    {
                        continue;
                    }
                    _entititiesByName.Add(entity.Value.Name, entity.Value);
                }
            }

            _ready = true;
            // Disposes the reader's underlying stream once loading is done, so the caller cannot
            // read from it afterwards.
            br.BaseStream.Dispose();
        }

        public Dictionary<int,string> GetNamesAndIds(BinaryReader br)
        {
            var entities = DeserializerFromResources(br);
            // ToDictionary throws ArgumentException if two deserialized entities share an Id.
            var dictionary = entities.ToDictionary(entity => entity.Id, entity => entity.Name);
            br.BaseStream.Dispose();
            return dictionary;
        }

        public Dictionary<int, string> GetNamesAndIds()
        {
            // Slug is the key string handed to the string deserializer.
            var entities = Deserializer(Slug);
            return entities.ToDictionary(entity => entity.Id, entity => entity.Name);
        }

        public override void Clear()
        {
            base.Clear();
            _entititiesByName.Clear();
        }
    }
}
