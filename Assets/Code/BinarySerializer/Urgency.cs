/*
 * Converts an Urgency to and from its 32-bit integer form for binary streams.
 */
using System.IO;

namespace BinarySerializer
{
	public class BinarySerializer_Urgency
	{
		public static Priderel.Interfaces.Enums.Urgency Deserialize(BinaryReader bs)
		{
			Priderel.Interfaces.Enums.Urgency result = Priderel.Interfaces.Enums.Urgency.Normal;
			// The value read replaces the Normal default on every call that returns.
			result = (Priderel.Interfaces.Enums.Urgency)bs.ReadInt32();
			return result;
		}

		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.Urgency o)
		{
			bs.Write((int)o);
		}
	}
}
