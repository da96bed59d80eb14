/*
 * Marks an entity that belongs to one world, exposed read-only.
 */
namespace Priderel.Core.Interfaces
{
    public interface IWorldContained
    {
        World World { get; }
    }
}
