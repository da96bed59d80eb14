/*
 * Converts a Frequency to and from its 32-bit integer value through a BinaryReader or
 * BinaryWriter.
 */
using System.IO;

namespace BinarySerializer
{
	public class BinarySerializer_Frequency
	{
		public static Priderel.Interfaces.Enums.Frequency Deserialize(BinaryReader bs)
		{
			Priderel.Interfaces.Enums.Frequency result = Priderel.Interfaces.Enums.Frequency.Sometimes;
			result = (Priderel.Interfaces.Enums.Frequency)bs.ReadInt32();
			return result;
		}

		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.Frequency o)
		{
			// Renumbering enum members changes how values already stored read back.
			bs.Write((int)o);
		}
	}
}
