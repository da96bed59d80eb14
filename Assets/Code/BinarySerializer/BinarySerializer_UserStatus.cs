/*
 * Converts a UserStatus to a four-byte int and back; the read side casts without checking, so any
 * stored int becomes a UserStatus value.
 */
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_UserStatus
    {
        public static Priderel.Core.UserStatus Deserialize(BinaryReader bs)
        {
            Priderel.Core.UserStatus ret = Priderel.Core.UserStatus.AwaitingEmailConfirmation;
            ret = (Priderel.Core.UserStatus)bs.ReadInt32();
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.UserStatus o)
        {
            bs.Write((int)o);
        }
    }

}
