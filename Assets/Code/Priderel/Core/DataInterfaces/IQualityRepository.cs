/*
 * Combines id lookup and listing with name lookup for qualities, and adds nothing of its own.
 */
namespace Priderel.Core.DataInterfaces
{
    public interface IQualityRepository : IRepository<Quality>, IRepositoryWithNameGet<Quality>
    {
    }
}
