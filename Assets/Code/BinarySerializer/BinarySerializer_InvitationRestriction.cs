/*
 * Round-trips an InvitationRestriction through a binary stream by writing its integer value and
 * casting it back on read.
 */
using System.IO;

namespace BinarySerializer {
	public class BinarySerializer_InvitationRestriction {
		public static Priderel.Interfaces.Enums.InvitationRestriction Deserialize(BinaryReader bs) {
			Priderel.Interfaces.Enums.InvitationRestriction value = Priderel.Interfaces.Enums.InvitationRestriction.Unrestricted;
			// ReadInt32 throws EndOfStreamException if fewer than four bytes remain.
			value = (Priderel.Interfaces.Enums.InvitationRestriction)bs.ReadInt32();
			return value;
		}
		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.InvitationRestriction o) {
			bs.Write((int)o);
		}
	}
}
