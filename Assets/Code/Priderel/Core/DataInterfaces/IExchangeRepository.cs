/*
 * Gives exchanges id lookup and listing only, with no lookup by name.
 */
namespace Priderel.Core.DataInterfaces
{
    public interface IExchangeRepository : IRepository<Exchange>
    {
    }
}
