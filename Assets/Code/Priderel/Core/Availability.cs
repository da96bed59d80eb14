namespace Priderel.Core
{
	/// <summary>
	/// One quality's trading terms in a shop. Both prices are counted in PurchaseQuality.
	/// </summary>
	public class Availability : Entity
	{
		/// <summary>What the shop sells or buys</summary>
		public virtual Quality Quality { get; set; }

		/// <summary>The currency paid with</summary>
		public virtual Quality PurchaseQuality { get; set; }

		/// <summary>Buying price, in PurchaseQuality; 0 when the shop doesn't sell it</summary>
		public virtual int Cost { get; set; }

		/// <summary>Selling price, in PurchaseQuality; 0 when the shop doesn't buy it</summary>
		public virtual int SellPrice { get; set; }
	}
}
