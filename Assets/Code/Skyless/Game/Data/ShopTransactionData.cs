/*
 * Plain holder for one shop transaction: currency quality, price or cost, and quantity.
 */
using Priderel.Core;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public class ShopTransactionData
	{
		public Quality CurrencyQuality;
		public int PriceOrCost;
		public int Quantity;

		public ShopTransactionData(Quality q, int priceOrCost, int quantity)
		{
			CurrencyQuality = q;
			PriceOrCost = priceOrCost;
			Quantity = quantity;
		}
	}
}
