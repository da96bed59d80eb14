/*
 * Saves a QualityAllowedOn as its integer value and restores it by casting the four bytes read
 * back.
 */
using System.IO;

namespace BinarySerializer
{
	public class BinarySerializer_QualityAllowedOn
	{
		public static Priderel.Interfaces.Enums.QualityAllowedOn Deserialize(BinaryReader bs)
		{
			Priderel.Interfaces.Enums.QualityAllowedOn result = Priderel.Interfaces.Enums.QualityAllowedOn.Unspecified;
			result = (Priderel.Interfaces.Enums.QualityAllowedOn)bs.ReadInt32();
			return result;
		}

		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.QualityAllowedOn o)
		{
			// Writes exactly four bytes, which Deserialize consumes in the same order.
			bs.Write((int)o);
		}
	}
}
