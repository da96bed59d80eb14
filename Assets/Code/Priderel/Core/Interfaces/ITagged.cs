/*
 * Exposes a read-only tag and name for tagged items.
 */
namespace Priderel.Core.Interfaces
{
    public interface ITagged
    {
       string Tag { get;}
       string Name { get;}
    }
}
