using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;

namespace Priderel.Core
{
	/// <summary>A thing offered for sale in a port: Stock of Offer at Price</summary>
	public class Bargain : EntityWithName
	{
		private List<BaseQRequirement> _qualitiesRequired;

		public virtual string Description { get; set; }

		public virtual string Teaser { get; set; }

		/// <summary>Lower-case tags naming where it may be offered; "Reuse" for one kept back</summary>
		public virtual string Tags { get; set; }

		public virtual Quality Offer { get; set; }

		public virtual string Price { get; set; }

		public virtual int Stock { get; set; }

		/// <summary>
		/// The list is created on first read, so readers never see null. Setting null only resets
		/// it until the next read.
		/// </summary>
		public virtual List<BaseQRequirement> QualitiesRequired
		{
			get { return _qualitiesRequired ?? (_qualitiesRequired = new List<BaseQRequirement>()); }
			set { _qualitiesRequired = value; }
		}

		/// <summary>
		/// QualitiesRequired is never null here, so an empty list of requirements is passed as an
		/// empty list.
		/// </summary>
		public virtual bool OpenFor(IPossessesQualities ipq)
		{
			return QualitiesRequired.OpenFor(ipq);
		}
	}
}
