/*
 * Gives domiciles id lookup and listing only, with no lookup by name.
 */
namespace Priderel.Core.DataInterfaces
{
    public interface IDomicileRepository : IRepository<Domicile>
    {
    }
}
