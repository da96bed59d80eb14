using System;

namespace Priderel.Core
{
	public class Persona : EntityWithName
	{
		public virtual string Description { get; set; }

		public virtual string OwnerName { get; set; }

		public virtual DateTime DateTimeCreated { get; set; }

		public virtual Setting Setting { get; set; }
	}
}
