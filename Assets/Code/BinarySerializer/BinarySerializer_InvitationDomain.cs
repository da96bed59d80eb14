/*
 * Writes and reads an InvitationDomain as its integer value, using four bytes per value.
 */
using System.IO;

namespace BinarySerializer {
	public class BinarySerializer_InvitationDomain {
		public static Priderel.Interfaces.Enums.InvitationDomain Deserialize(BinaryReader bs) {
			Priderel.Interfaces.Enums.InvitationDomain value = Priderel.Interfaces.Enums.InvitationDomain.Internal;
			// The cast accepts any integer, including ones that match no named member.
			value = (Priderel.Interfaces.Enums.InvitationDomain)bs.ReadInt32();
			return value;
		}
		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.InvitationDomain o) {
			bs.Write((int)o);
		}
	}
}
