/*
 * Editable store of named entities with save, delete, most-recently-modified lookup and its
 * storage directory. It does not extend IDatabaseRepository.
 */
using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    public interface ILocalRepository<T> where T : EntityWithName
    {
        T Get(int id);
        IList<T> GetAll();
        T GetByName(string name);
        T MostRecentlyModified();
        T SaveOrUpdate(T item);
        void Delete(T item);
        Dictionary<int, string> GetNamesAndIds();
        string ReturnStorageDirectory();
    }
}
