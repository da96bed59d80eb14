/*
 * Adds id lookup and listing for Entity types on top of the load lifecycle.
 */
using System.Collections.Generic;

namespace Priderel.Core.DataInterfaces
{
    public interface IRepository<T> : IDatabaseRepository where T : Entity
    {
        T Get(int id);
        IList<T> GetAll();
    }
}
