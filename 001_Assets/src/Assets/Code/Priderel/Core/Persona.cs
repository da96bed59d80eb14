using System;
using System.Collections.Generic;

namespace Priderel.Core
{
	public class Persona : EntityWithName
	{
		public virtual string Description { get; set; }

		public virtual string OwnerName { get; set; }

		public virtual DateTime DateTimeCreated { get; set; }

		public virtual Setting Setting { get; set; }

		public virtual List<QAssoc.PersonaQEffect> QualitiesAffected { get; set; } = new List<QAssoc.PersonaQEffect>();

		public virtual List<QAssoc.PersonaQRequirement> QualitiesRequired { get; set; } = new List<QAssoc.PersonaQRequirement>();
	}
}
