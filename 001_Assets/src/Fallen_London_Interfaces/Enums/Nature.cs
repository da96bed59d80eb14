using System.IO;

namespace Priderel.Interfaces.Enums
{
	public enum Nature
	{
		Unspecified,
		States,
		Achievements,
		Goals,
		Links,
		Externalisation,
		Growth,
		Gold
	}
}

namespace BinarySerializer
{
	public class BinarySerializer_Nature
	{
		public static Priderel.Interfaces.Enums.Nature Deserialize(BinaryReader bs)
		{
			Priderel.Interfaces.Enums.Nature result = Priderel.Interfaces.Enums.Nature.Unspecified;
			result = (Priderel.Interfaces.Enums.Nature)bs.ReadInt32();
			return result;
		}

		public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.Nature o)
		{
			bs.Write((int)o);
		}
	}
}
