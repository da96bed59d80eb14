/*
 * A named domicile belonging to a world, holding a description, image name, maximum hand size and
 * defence bonus, with no behaviour of its own.
 */
using Priderel.Core.Interfaces;

namespace Priderel.Core
{
	public class Domicile : EntityWithName, IWorldContained
	{
		public virtual string Description { get; set; }

		public virtual string ImageName { get; set; }

		public virtual int MaxHandSize { get; set; }

		public virtual int DefenceBonus { get; set; }

		public virtual World World { get; set; }
	}
}
