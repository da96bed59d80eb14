/*
 * Holds cached lookups: an optional world id, the root events, and currencies keyed by a string.
 */
using System.Collections.Generic;
using Priderel.Core.PaymentObjects;

namespace Priderel.Core.Interfaces.Fetches
{
    public interface ICacheFetch
    {
        int? WorldId { get; set; }
        IEnumerable<Event> RootEvents { get; set; }
        Dictionary<string, Currency> Currencies { get; set; }
    }
}
