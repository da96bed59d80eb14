/*
 * Holds a prospect's setting, requested quality, demanded amount, payment text and three lists of
 * requirements, effects and completions, each created empty on first read so callers can add to it
 * without a null check.
 */
using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.BaseClasses;
using Priderel.Core.QAssocExtensions;

namespace Priderel.Core
{
	/// <summary>A trade request: bring the Request quality, Demand of it, to be paid Payment</summary>
	public class Prospect : EntityWithName
	{
		private List<BaseQRequirement> _qualitiesRequired;
		private List<BaseQEffect> _qualitiesAffected;
		private List<ProspectCompletion> _completions;

		public virtual string Description { get; set; }

		/// <summary>Lower-case tags naming where it may be offered; "Reuse" for one kept back</summary>
		public virtual string Tags { get; set; }

		public virtual Setting Setting { get; set; }

		public virtual Quality Request { get; set; }

		public virtual int Demand { get; set; }

		public virtual string Payment { get; set; }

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

		/// <summary>
		/// Each ProspectCompletion is one possible ending of this prospect, each with its own
		/// requirements and effects.
		/// </summary>
		public virtual List<ProspectCompletion> Completions
		{
			get { return _completions ?? (_completions = new List<ProspectCompletion>()); }
			set { _completions = value; }
		}

		/// <summary>
		/// Only the QualitiesRequired list is passed to the OpenFor extension, so Request and
		/// Demand count here only if that list itself holds them.
		/// </summary>
		public virtual bool OpenFor(IPossessesQualities ipq)
		{
			return QualitiesRequired.OpenFor(ipq);
		}
	}
}
