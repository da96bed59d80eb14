/*
 * Describes a shop: its image, description, sort order and exchange, with two lists
 * (availabilities and quality requirements) that are created empty when first read.
 */
using System.Collections.Generic;
using Priderel.Core.QAssoc;

namespace Priderel.Core
{
	public class Shop : EntityWithName
	{
		private List<Availability> _availabilities;
		private List<ShopQRequirement> _qualitiesRequired;

		public virtual string Image { get; set; }

		public virtual string Description { get; set; }

		public virtual int Ordering { get; set; }

		public virtual Exchange Exchange { get; set; }

		public virtual List<Availability> Availabilities
		{
			// The getter never returns null, even after null has been assigned, because it creates
			// and keeps a new empty list on the next read.
			get { return _availabilities ?? (_availabilities = new List<Availability>()); }
			set { _availabilities = value; }
		}

		public virtual List<ShopQRequirement> QualitiesRequired
		{
			get { return _qualitiesRequired ?? (_qualitiesRequired = new List<ShopQRequirement>()); }
			set { _qualitiesRequired = value; }
		}

		/// <returns>The image to show behind a shop that has none of its own: its exchange's</returns>
		public virtual string GetAmbientShopIcon()
		{
			// Gives an empty string rather than null when there is no exchange or its image is
			// empty, so callers can use the result directly.
			return Exchange == null || string.IsNullOrEmpty(Exchange.Image) ? string.Empty : Exchange.Image;
		}
	}
}
