/*
 * Stores an InteractionType as a four-byte integer in a stream, so Serialize and Deserialize must
 * be called at matching stream positions for values to round-trip.
 */
using System.IO;

namespace BinarySerializer {
	public class BinarySerializer_InteractionType {
		public static Priderel.Interfaces.Enums.InteractionType Deserialize(BinaryReader bs) {
			Priderel.Interfaces.Enums.InteractionType value = Priderel.Interfaces.Enums.InteractionType.Cooperative;
			value = (Priderel.Interfaces.Enums.InteractionType)bs.ReadInt32();
			return value;
		}
		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.InteractionType o) {
			bs.Write((int)o);
		}
	}
}
