/*
 * Reads and writes a Nature as a 32-bit integer, four bytes per value.
 */
using System.IO;

namespace BinarySerializer
{
	public class BinarySerializer_Nature
	{
		public static Priderel.Interfaces.Enums.Nature Deserialize(BinaryReader bs)
		{
			Priderel.Interfaces.Enums.Nature result = Priderel.Interfaces.Enums.Nature.Unspecified;
			// Unknown integers become undefined Nature values rather than errors.
			result = (Priderel.Interfaces.Enums.Nature)bs.ReadInt32();
			return result;
		}

		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.Nature o)
		{
			bs.Write((int)o);
		}
	}
}
