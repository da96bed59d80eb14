/*
 * Writes a UserWorldPrivilege as a presence flag, an optional World, its PrivilegeLevel, an
 * optional User, then its Id. Each part is delegated to its own serializer and read back in that
 * order.
 */
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_UserWorldPrivilege
    {
        public static Priderel.Core.UserWorldPrivilege Deserialize(BinaryReader bs)
        {
            Priderel.Core.UserWorldPrivilege ret = new Priderel.Core.UserWorldPrivilege();
            // A false first byte means null was written, and none of the following fields are
            // read.
            if (!bs.ReadBoolean()) return null;
            if (bs.ReadBoolean()) ret.World = BinarySerializer_World.Deserialize(bs);
            // PrivilegeLevel is an enum, so it is always written as four bytes between the World
            // and User sections, with no flag of its own.
            ret.PrivilegeLevel = BinarySerializer_PrivilegeLevel.Deserialize(bs);
            if (bs.ReadBoolean()) ret.User = BinarySerializer_User.Deserialize(bs);
            ret.Id = bs.ReadInt32(); 
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.UserWorldPrivilege o)
        {
            if (o == null)
            {
                bs.Write(false);
                return;
            }
            bs.Write(true);
            if (o.World != null)
            {
                bs.Write(true);
                BinarySerializer_World.Serialize(bs, o.World);
            }
            else
            {
                bs.Write(false);
            }
            BinarySerializer_PrivilegeLevel.Serialize(bs, o.PrivilegeLevel);
            if (o.User != null)
            {
                bs.Write(true);
                BinarySerializer_User.Serialize(bs, o.User);
            }
            else
            {
                bs.Write(false);
            }
            bs.Write(o.Id);
        }

    }

}
