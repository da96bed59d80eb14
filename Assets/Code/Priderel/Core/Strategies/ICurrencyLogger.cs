/*
 * Records a currency use from a store item, a fate branch or a general message, and returns a
 * MobileCurrencyUse record for each.
 */
using Priderel.Core.Result;

namespace Priderel.Core.Strategies
{
	public interface ICurrencyLogger
	{
        MobileCurrencyUse LogCurrencyUse(StoreItemCurrencyUsedMessage storeItemCurrencyUsedMessage);
        MobileCurrencyUse LogCurrencyUse(FateBranchCurrencyUsedMessage fateBranchCurrencyUsedMessage);
        MobileCurrencyUse LogCurrencyUse(CurrencyUsedMessage currencyUsedMessage);
    }
}
