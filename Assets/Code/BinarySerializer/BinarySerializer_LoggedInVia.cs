/*
 * Writes a LoggedInVia as its underlying int and casts the read int back, so stored data depends
 * on the enum's numeric values staying fixed.
 */
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_LoggedInVia
    {
        public static Priderel.Core.LoggedInVia Deserialize(BinaryReader bs)
        {
            Priderel.Core.LoggedInVia ret = Priderel.Core.LoggedInVia.Web;
            ret = (Priderel.Core.LoggedInVia)bs.ReadInt32();
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.LoggedInVia o)
        {
            bs.Write((int)o);
        }
    }

}
