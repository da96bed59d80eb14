/*
 * Exposes two read-only request strings: the HTTP referrer and the user host address.
 */
namespace Priderel.Core.Interfaces.Fetches
{
    public interface IRequestFetch
    {
        string HttpReferrer { get; }
        string UserHostAddress { get; }
    }
}
