/*
 * Gives bargains id lookup and listing only, with no lookup by name.
 */
namespace Priderel.Core.DataInterfaces
{
    public interface IBargainRepository : IRepository<Bargain>
    {
    }
}
