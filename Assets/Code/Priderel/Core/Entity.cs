using Priderel.Interfaces.Entities;

namespace Priderel.Core
{
	public abstract class Entity : IHasId
	{
		public virtual int Id { get; set; }

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
				return true;
			var other = obj as Entity;
			if (ReferenceEquals(other, null) || other.GetType() != GetType())
				return false;
			// An unsaved entity (Id 0) equals only itself. A saved one matches any entity with the
			// same concrete type and Id.
			return Id != 0 && Id == other.Id;
		}

		public override int GetHashCode()
		{
			// The hash changes when Id is first set from 0, so don't keep an entity in a hash set
			// or as a dictionary key across that change.
			return Id != 0 ? GetType().GetHashCode() ^ Id : base.GetHashCode();
		}

		// As Equals: an entity loaded again (the debug window's reload) is the same as the one held from before.
		public static bool operator ==(Entity a, Entity b)
		{
			// Null-safe: two nulls compare equal.
			return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
		}

		public static bool operator !=(Entity a, Entity b)
		{
			return !(a == b);
		}
	}
}
