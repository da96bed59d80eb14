/*
 * Combines id lookup and listing with name lookup for areas, and adds nothing of its own.
 */
namespace Priderel.Core.DataInterfaces
{
    public interface IAreaRepository : IRepository<Area>, IRepositoryWithNameGet<Area>
    {
    }
}
