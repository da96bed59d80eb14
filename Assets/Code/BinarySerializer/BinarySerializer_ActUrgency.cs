/*
 * Converts an ActUrgency to and from its integer value as four bytes, so Deserialize returns
 * exactly what Serialize wrote.
 */
using System.IO;

namespace BinarySerializer {
	public class BinarySerializer_ActUrgency {
		public static Priderel.Interfaces.Enums.ActUrgency Deserialize(BinaryReader bs) {
			Priderel.Interfaces.Enums.ActUrgency value = Priderel.Interfaces.Enums.ActUrgency.Normal;
			value = (Priderel.Interfaces.Enums.ActUrgency)bs.ReadInt32();
			return value;
		}
		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.ActUrgency o) {
			bs.Write((int)o);
		}
	}
}
