/*
 * Base for the data repositories: it holds entities in a dictionary keyed by Id and fills it once,
 * either from Load (by slug or from a BinaryReader) or lazily at the first Get or GetAll. Load
 * signals WhenLoaded. The first Get or GetAll then runs the subclass's Hydrate on every entity,
 * once, under a lock. Clear resets everything, so the next Load or read fills the repository
 * again. Shared state is guarded by a single lock, with a volatile flag that lets readers skip the
 * lock once hydration is done.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.Utilities.Logging;
using UniRx;

namespace Priderel.Data.BaseClasses
{
    public abstract class Repository<T> : IDatabaseRepository where T : Entity
    {
        private readonly ILogger _logger;
        private readonly object _lock = new object();
        private Dictionary<int, T> _entities;
        /// <summary>
        /// Volatile, so the unlocked fast-path check in EnsureReady sees a true value written by
        /// another thread.
        /// </summary>
        private volatile bool _hydrated;
        /// <summary>
        /// Guards against re-entry: C# locks are re-entrant, so if Hydrate calls Get on this
        /// repository from the same thread, EnsureReady returns early instead of starting hydration
        /// again.
        /// </summary>
        private bool _hydrating;
        /// <summary>
        /// Fill sends one Unit and completion, or an error. Clear replaces the subject so that a
        /// later Load can signal again; anyone subscribed to the old subject is not moved over.
        /// </summary>
        private Subject<Unit> _whenLoaded;

        protected Repository(ILogger logger)
        {
            _logger = logger;
            _whenLoaded = new Subject<Unit>();
        }

        public abstract string Slug { get; }

        /// <summary>
        /// Set true by Fill and false by Clear; a lazy load in EnsureReady does not set it.
        /// </summary>
        public virtual bool Ready { get; set; }

        public IObservable<Unit> WhenLoaded
        {
            get { return _whenLoaded; }
        }

        protected abstract T Hydrate(T entity);

        protected abstract Func<string, IEnumerable<T>> Deserializer { get; }

        protected abstract Func<BinaryReader, IEnumerable<T>> DeserializerFromResources { get; }

        protected IDictionary<int, T> Entities
        {
            get
            {
                lock (_lock)
                {
                    // The lock covers only fetching the reference. Before anything is loaded, a
                    // new empty dictionary is returned on each read and is not kept.
                    return _entities ?? new Dictionary<int, T>();
                }
            }
        }

        public virtual void Load()
        {
            Fill(() => Deserializer(Slug));
        }

        public virtual void Load(BinaryReader br)
        {
            Fill(() => DeserializerFromResources(br));
        }

        public T Get(int id)
        {
            EnsureReady();
            T entity;
            // Unknown Ids give null rather than an exception.
            return _entities.TryGetValue(id, out entity) ? entity : null;
        }

        public IList<T> GetAll()
        {
            EnsureReady();
            // Returns a new list, so changing it does not change the repository.
            return _entities.Values.ToList();
        }

        public virtual void Clear()
        {
            lock (_lock)
            {
                // Dropping the entities and the hydrated flag makes the next Get or Load read
                // everything from scratch.
                _entities = null;
                _hydrated = false;
                Ready = false;
                _whenLoaded = new Subject<Unit>();
            }
        }

        // Entities are read by Load; each is hydrated (linked to the other repositories' entities) once, at first use.
        protected void EnsureReady()
        {
            // Once hydration is done, reads skip the lock entirely.
            if (_hydrated)
            {
                return;
            }

            lock (_lock)
            {
                // Checked again inside the lock, because another thread may have finished
                // hydrating, or this thread may already be hydrating, since the unlocked check.
                if (_hydrated || _hydrating)
                {
                    return;
                }

                if (_entities == null)
                {
                    // Reached when Get is called before any Load. Unlike Fill, this read has no
                    // catch, so a deserialization error passes to the caller. It also neither sets
                    // Ready nor signals WhenLoaded.
                    _entities = Index(Deserializer(Slug));
                }

                _hydrating = true;
                try
                {
                    // Iterates over a snapshot of the keys, because assigning into the dictionary
                    // while enumerating its live Keys collection throws.
                    foreach (var id in _entities.Keys.ToList())
                    {
                        _entities[id] = Hydrate(_entities[id]);
                    }
                }
                finally
                {
                    // Cleared in finally, so that an exception from Hydrate does not leave the
                    // repository stuck in the hydrating state; _hydrated stays false and a later
                    // call tries again.
                    _hydrating = false;
                }

                // Set only after every entity has gone through Hydrate.
                _hydrated = true;
            }
        }

        private void Fill(Func<IEnumerable<T>> read)
        {
            Exception error = null;
            lock (_lock)
            {
                // A repository that already holds entities is not read again. Ready is still set
                // and WhenLoaded still signalled.
                if (_entities == null)
                {
                    try
                    {
                        _entities = Index(read());
                    }
                    catch (Exception e)
                    {
                        _logger.LogError("Could not load " + Slug + ": " + e.Message);
                        // On failure the error is logged, and an empty dictionary is stored so
                        // that later reads find nothing instead of trying to read again.
                        _entities = new Dictionary<int, T>();
                        error = e;
                    }
                }
                Ready = true;
            }

            // Subscribers are notified after the lock is released, so their code does not run
            // while the lock is held.
            if (error != null)
            {
                _whenLoaded.OnError(error);
                return;
            }

            // On success, subscribers get one Unit followed by completion.
            _whenLoaded.OnNext(Unit.Default);
            _whenLoaded.OnCompleted();
        }

        private static Dictionary<int, T> Index(IEnumerable<T> entities)
        {
            var index = new Dictionary<int, T>();
            foreach (var entity in entities ?? Enumerable.Empty<T>())
            {
                // If two entities share an Id, the later one replaces the earlier; a null sequence
                // gives an empty dictionary.
                index[entity.Id] = entity;
            }
            return index;
        }
    }
}
