/*
 * Name lookup plus an id-to-name map, built either from loaded data or from a BinaryReader.
 */
using System.Collections.Generic;
using System.IO;

namespace Priderel.Core.DataInterfaces
{
    public interface IRepositoryWithNameGet<T> where T : EntityWithName
    {
        T GetByName(string name);
        Dictionary<int, string> GetNamesAndIds();
        Dictionary<int, string> GetNamesAndIds(BinaryReader br);
    }
}
