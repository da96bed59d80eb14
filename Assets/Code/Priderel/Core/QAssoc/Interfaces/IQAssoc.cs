/*
 * Links an object to a settable associated Quality and requires a ToString.
 */
namespace Priderel.Core.QAssoc.Interfaces
{
    public interface IQAssoc
    {
        Quality AssociatedQuality { get; set; }
        string ToString();
    }
}
