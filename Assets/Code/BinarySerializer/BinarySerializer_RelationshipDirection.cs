/*
 * Encodes a RelationshipDirection as a four-byte integer for binary streams.
 */
using System.IO;

namespace BinarySerializer {
	public class BinarySerializer_RelationshipDirection {
		public static Priderel.Interfaces.Enums.RelationshipDirection Deserialize(BinaryReader bs) {
			Priderel.Interfaces.Enums.RelationshipDirection value = Priderel.Interfaces.Enums.RelationshipDirection.AsObject;
			value = (Priderel.Interfaces.Enums.RelationshipDirection)bs.ReadInt32();
			return value;
		}
		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.RelationshipDirection o) {
			// The written width must stay four bytes to match ReadInt32 in Deserialize.
			bs.Write((int)o);
		}
	}
}
