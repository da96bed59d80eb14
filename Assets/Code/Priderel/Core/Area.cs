/*
 * Plain data holder with no behaviour: text, image, display flags, map coordinates, an unlocking
 * quality and its owning World for IWorldContained.
 */
using Priderel.Core.Interfaces;

namespace Priderel.Core
{
	public class Area : EntityWithName, IWorldContained
	{
		public virtual string Description { get; set; }

		public virtual string ImageName { get; set; }

		public virtual bool HideName { get; set; }

		public virtual bool MarketAccessPermitted { get; set; }

		public virtual bool RandomPostcard { get; set; }

		public virtual int MapX { get; set; }

		public virtual int MapY { get; set; }

		public virtual string MoveMessage { get; set; }

		public virtual Quality UnlocksWithQuality { get; set; }

		public virtual bool PremiumSubRequired { get; set; }

		public virtual World World { get; set; }
	}
}
