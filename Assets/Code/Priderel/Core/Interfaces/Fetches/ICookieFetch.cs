/*
 * Exposes two readable and writable strings: an auth token and a currency code.
 */
namespace Priderel.Core.Interfaces.Fetches
{
    public interface ICookieFetch
    {
        string AuthToken { get; set; }
        string CurrencyCode { get; set; }
    }
}
