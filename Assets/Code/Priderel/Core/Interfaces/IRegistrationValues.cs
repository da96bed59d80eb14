/*
 * Holds four readable and writable values: three strings and one nullable integer.
 */
namespace Priderel.Core.Interfaces
{
    public interface IRegistrationValues
    {
        string I { get; set; }
        string R { get; set; }
        string T { get; set; }
        int? J { get; set; }
    }
}
