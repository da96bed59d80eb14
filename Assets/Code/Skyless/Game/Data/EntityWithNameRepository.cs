/*
 * Base repository that keeps each entity as one serialised file in a folder named after the
 * concrete repository type. It offers load, list, save, delete and name lookups over that folder.
 * Subclasses may override Hydrate and Dehydrate to adjust an entity after loading and before
 * saving. Files are named by entity Name, while Get and GetNamesAndIds match on Id, which means
 * reading every file in the folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using UnityEngine;
using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public abstract class LocalRepositoryWithNameGet<T> : ILocalRepository<T>
        where T : EntityWithName
    {
        protected LocalRepositoryWithNameGet(IFileHelper fileHelper, IJsonSerializer jsonSerializer)
        {
            _fileHelper = fileHelper;
            _jsonSerializer = jsonSerializer;
        }

        protected virtual T Dehydrate(T entity)
        {
            return entity;
        }

        protected virtual T Hydrate(T entity)
        {
            return entity;
        }

        public T Get(int id)
        {
            // Deserialises every file before filtering, so cost grows with the folder; Hydrate
            // runs only on the match, and SingleOrDefault throws if two files share the id.
            return
                _fileHelper.ReadAllTextFiles(StorageDirectory)
                    .Select(x => _jsonSerializer.Deserialize<T>(x))
                    .Where(y => y.Id == id)
                    .Select(Hydrate)
                    .SingleOrDefault();
        }

        /// <summary>
        /// Returns null when no most-recent file name comes back; otherwise that file is read from
        /// the storage folder and hydrated.
        /// </summary>
        public virtual T MostRecentlyModified()
        {
            string filename = _fileHelper.NameOfMostRecentlyModified(this.StorageDirectory);

            if (filename != null)
                return Hydrate(_jsonSerializer.DeserializeFromStream<T>(GetItemPath(filename)));

            return null;
        }

        public IList<T> GetAll()
        {
            return _fileHelper.ReadAllTextFiles(StorageDirectory).Select(x => Hydrate(_jsonSerializer.Deserialize<T>(x))).ToList();
        }

        public virtual T SaveOrUpdate(T item)
        {
            // The path comes from item.Name, so saving an item whose name changed writes a new
            // file and leaves the old one in place; the argument is returned as given.
            _jsonSerializer.SerializeToStream(GetItemPath(item.Name + _jsonSerializer.FileExtension), Dehydrate(item));
            return item;
        }

        public void Delete(T item)
        {
            _fileHelper.DeleteFile(GetItemPath(item.Name + _jsonSerializer.FileExtension));
        }

        public T GetByName(string name)
        {
            string path = GetItemPath(name + _jsonSerializer.FileExtension);
            // Returns null without reading anything when no file with that name exists.
            if (_fileHelper.FileOrDirectoryExists(path))
            {
                return Hydrate(_jsonSerializer.DeserializeFromStream<T>(path));
            }

            return null;
        }


        public Dictionary<int, string> GetNamesAndIds()
        {
            // These entities are not hydrated, and ToDictionary throws if two files share an Id.
            var ents = 
            _fileHelper.ReadAllTextFiles(StorageDirectory)
                .Select(x => _jsonSerializer.Deserialize<T>(x)).ToList();

            return ents.ToDictionary(item => item.Id, item => item.Name);
        }

        public string ReturnStorageDirectory()
        {
            return StorageDirectory;
        }

        protected string GetItemPath(string filename)
        {
            return Path.Combine(StorageDirectory, filename);
        }

        private string StorageDirectory
        {
            // Built from the runtime type name in lower case, so a subclass named FooRepository
            // reads and writes under local-repository/foorepository.
            get { return "local-repository/" + GetType().Name.ToLower(); }
        }

        private readonly IFileHelper _fileHelper;
        private readonly IJsonSerializer _jsonSerializer;
    }
}
