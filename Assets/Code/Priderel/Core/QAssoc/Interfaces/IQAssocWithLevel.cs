/*
 * Adds a settable integer level to a quality association.
 */
namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQAssocWithLevel : IQAssoc
    {
        int Level { get; set; }
    }
}
