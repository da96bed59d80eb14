/*
 * Extends the UserWorldPrivilege repository with lookups of a world's editors: all of them, or the
 * one for a given user.
 */
using Priderel.Core.DataInterfaces;
using Priderel.Core.QAssoc;
using System.Collections.Generic;

namespace Priderel.Core.Interfaces
{
    public interface IUserWorldPrivilegeRepository : IRepository<UserWorldPrivilege>
    {
        IList<UserWorldPrivilege> GetAllEditorsForWorld(World world);

        UserWorldPrivilege GetEditorByWorld(World world, User user);
    }
}
