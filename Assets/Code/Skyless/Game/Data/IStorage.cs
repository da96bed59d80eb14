/*
 * Generic store for one T: Save takes an item and Get returns one.
 */
# pragma warning disable 1591

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    public interface IStorage<T>
    {
        void Save(T item);
        T Get();
    }
}
