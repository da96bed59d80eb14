/*
 * Plain data holder with no behaviour: a deck's text, image, ordering, Frequency availability,
 * draw size, card limit and owning World.
 */
using Priderel.Core.Interfaces;
using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
	public class Deck : EntityWithName, IWorldContained
	{
		public virtual string Description { get; set; }

		public virtual string ImageName { get; set; }

		public virtual int Ordering { get; set; }

		public virtual Frequency Availability { get; set; }

		public virtual int DrawSize { get; set; }

		public virtual int MaxCards { get; set; }

		public virtual World World { get; set; }
	}
}
