/*
 * Data for a currency change: one settable int, so it can hold negative amounts.
 */
namespace Priderel.Interfaces.ResultInterfaces
{
    public interface ICurrencyChangeMessage
    {
        int CurrencyChangeAmount { get; set; }
    }
}
