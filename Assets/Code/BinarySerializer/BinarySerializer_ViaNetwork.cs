/*
 * Stores a ViaNetwork as its int value and reads it back by casting, so the stored form depends on
 * the enum's numbers, not its names.
 */
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_ViaNetwork
    {
        public static Priderel.Core.ViaNetwork Deserialize(BinaryReader bs)
        {
            Priderel.Core.ViaNetwork ret = Priderel.Core.ViaNetwork.None;
            ret = (Priderel.Core.ViaNetwork)bs.ReadInt32();
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.ViaNetwork o)
        {
            bs.Write((int)o);
        }
    }

}
