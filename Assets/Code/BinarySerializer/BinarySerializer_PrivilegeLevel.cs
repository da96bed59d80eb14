/*
 * Converts a PrivilegeLevel to and from a four-byte int; BinarySerializer_UserWorldPrivilege uses
 * it to write the level between its World and User fields.
 */
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_PrivilegeLevel
    {
        public static Priderel.Core.PrivilegeLevel Deserialize(BinaryReader bs)
        {
            Priderel.Core.PrivilegeLevel ret = Priderel.Core.PrivilegeLevel.User;
            ret = (Priderel.Core.PrivilegeLevel)bs.ReadInt32();
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.PrivilegeLevel o)
        {
            bs.Write((int)o);
        }
    }

}
