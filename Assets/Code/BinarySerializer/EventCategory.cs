/*
 * Stores an EventCategory as a four-byte integer and reads it back, so reads and writes must
 * happen in the same stream order.
 */
using System.IO;

namespace BinarySerializer
{
	public class BinarySerializer_EventCategory
	{
		public static Priderel.Interfaces.Enums.EventCategory Deserialize(BinaryReader bs)
		{
			Priderel.Interfaces.Enums.EventCategory result = Priderel.Interfaces.Enums.EventCategory.Unspecialised;
			// Throws EndOfStreamException when fewer than four bytes remain.
			result = (Priderel.Interfaces.Enums.EventCategory)bs.ReadInt32();
			return result;
		}

		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.EventCategory o)
		{
			bs.Write((int)o);
		}
	}
}
