/*
 * Combines id lookup and listing with name lookup for settings, and adds nothing of its own.
 */
namespace Priderel.Core.DataInterfaces
{
    public interface ISettingRepository : IRepository<Setting>, IRepositoryWithNameGet<Setting>
    {
    }
}
