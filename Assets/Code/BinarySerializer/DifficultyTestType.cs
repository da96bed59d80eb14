/*
 * Writes a DifficultyTestType as its integer value and reads it back, so each stored value takes
 * four little-endian bytes.
 */
using System.IO;

namespace BinarySerializer
{
	public class BinarySerializer_DifficultyTestType
	{
		public static Priderel.Interfaces.Enums.DifficultyTestType Deserialize(BinaryReader bs)
		{
			Priderel.Interfaces.Enums.DifficultyTestType result = Priderel.Interfaces.Enums.DifficultyTestType.Broad;
			// Any integer that is read is cast without a check, even one that no member defines.
			result = (Priderel.Interfaces.Enums.DifficultyTestType)bs.ReadInt32();
			return result;
		}

		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.DifficultyTestType o)
		{
			bs.Write((int)o);
		}
	}
}
