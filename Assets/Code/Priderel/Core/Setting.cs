/*
 * Holds one setting's configuration within a world: its owner, description, personae, the area and
 * domicile a character starts in, whether items can be used there, its exchange, and its turn
 * length and action, card and exhaustion limits.
 */
using System.Collections.Generic;
using Priderel.Core.Interfaces;

namespace Priderel.Core
{
	public class Setting : EntityWithName, IWorldContained
	{
		public virtual World World { get; set; }

		public virtual string OwnerName { get; set; }

		public virtual string Description { get; set; }

		public virtual List<Persona> Personae { get; set; }

		public virtual Area StartingArea { get; set; }

		public virtual Domicile StartingDomicile { get; set; }

		public virtual bool ItemsUsableHere { get; set; }

		public virtual Exchange Exchange { get; set; }

		public virtual int TurnLengthSeconds { get; set; }

		public virtual int MaxActionsAllowed { get; set; }

		public virtual int MaxCardsAllowed { get; set; }

		public virtual int ActionsInPeriodBeforeExhaustion { get; set; }
	}
}
