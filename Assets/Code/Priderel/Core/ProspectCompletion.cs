/*
 * Holds one completion's satisfaction message, its owning prospect, and lists of base requirements
 * and effects, each created empty on first read so callers can add without a null check.
 */
using System.Collections.Generic;
using Priderel.Core.QAssoc.BaseClasses;

namespace Priderel.Core
{
	/// <summary>One way a prospect ends: its requirements, and the effects of completing it so</summary>
	public class ProspectCompletion : Entity
	{
		private List<BaseQRequirement> _qualitiesRequired;
		private List<BaseQEffect> _qualitiesAffected;

		public virtual string SatisfactionMessage { get; set; }

		/// <summary>
		/// Back-reference to the owning prospect; this class never sets it.
		/// </summary>
		public virtual Prospect Prospect { get; set; }

		public virtual List<BaseQRequirement> QualitiesRequired
		{
			get { return _qualitiesRequired ?? (_qualitiesRequired = new List<BaseQRequirement>()); }
			set { _qualitiesRequired = value; }
		}

		public virtual List<BaseQEffect> QualitiesAffected
		{
			get { return _qualitiesAffected ?? (_qualitiesAffected = new List<BaseQEffect>()); }
			set { _qualitiesAffected = value; }
		}
	}
}
