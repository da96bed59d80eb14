/*
 * A named exchange with image, title and description, a shop list created empty on first read, and
 * setting ids left null until set.
 */
using System.Collections.Generic;

namespace Priderel.Core
{
	public class Exchange : EntityWithName
	{
		private List<Shop> _shops;

		public virtual string Image { get; set; }

		public virtual string Title { get; set; }

		public virtual string Description { get; set; }

		public virtual List<Shop> Shops
		{
			get { return _shops ?? (_shops = new List<Shop>()); }
			set { _shops = value; }
		}

		public virtual List<int> SettingIds { get; set; }
	}
}
