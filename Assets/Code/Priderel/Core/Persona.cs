/*
 * Holds a persona's description, owner name, creation time and setting, plus lists of quality
 * requirements and effects. BestowQualityEffects hands the effects list and the possessor to the
 * EnactQualityEffects extension and returns its result; no member here reads the requirements
 * list.
 */
using System;
using System.Collections.Generic;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc;
using Priderel.Core.QAssocExtensions;
using Priderel.Core.Result;

namespace Priderel.Core
{
	public class Persona : EntityWithName
	{
		private List<PersonaQEffect> _qualitiesAffected;
		private List<PersonaQRequirement> _qualitiesRequired;

		/// <summary>
		/// Never gives null: a null backing field, even one set to null, becomes a new empty list
		/// on first read.
		/// </summary>
		public virtual List<PersonaQEffect> QualitiesAffected
		{
			get { return _qualitiesAffected ?? (_qualitiesAffected = new List<PersonaQEffect>()); }
			set { _qualitiesAffected = value; }
		}

		public virtual List<PersonaQRequirement> QualitiesRequired
		{
			get { return _qualitiesRequired ?? (_qualitiesRequired = new List<PersonaQRequirement>()); }
			set { _qualitiesRequired = value; }
		}

		/// <summary>Gives the possessor (a character adopting the persona) the persona's qualities</summary>
		public virtual CoreResultInfo BestowQualityEffects(IPossessesQualities ipq)
		{
			return QualitiesAffected.EnactQualityEffects(ipq);
		}

		public virtual string Description { get; set; }

		public virtual string OwnerName { get; set; }

		public virtual DateTime DateTimeCreated { get; set; }

		public virtual Setting Setting { get; set; }
	}
}
