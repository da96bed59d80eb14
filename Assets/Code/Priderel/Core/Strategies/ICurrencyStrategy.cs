/*
 * Charges a character in currency: it exposes the funds available and checks whether an amount is
 * affordable. Charges can be for a fate branch, a store item or a stated purpose, and each returns
 * a matching used message.
 */
using Priderel.Core.Result;

namespace Priderel.Core.Strategies
{
	public interface ICurrencyStrategy
	{
		Character Character { get; }
		
		int AvailableCurrency { get; }

        bool CanAffordAmount(int amount);

        FateBranchCurrencyUsedMessage ChargeCharacterForFateBranch(int amount, Branch branch);

        CurrencyUsedMessage ChargeCharacter(int amount, CurrencyUsePurpose purpose);
        StoreItemCurrencyUsedMessage ChargeCharacterForStoreItem(int amount, StoreItem storeItem);
	}
}
