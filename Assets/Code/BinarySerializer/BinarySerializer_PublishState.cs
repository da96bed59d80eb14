/*
 * Writes a PublishState as its int value and reads the int back with a plain cast, which accepts
 * any number, including ones that no PublishState member defines.
 */
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_PublishState
    {
        public static Priderel.Interfaces.Enums.PublishState Deserialize(BinaryReader bs)
        {
            Priderel.Interfaces.Enums.PublishState ret = Priderel.Interfaces.Enums.PublishState.UnPublished;
            ret = (Priderel.Interfaces.Enums.PublishState)bs.ReadInt32();
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.PublishState o)
        {
            bs.Write((int)o);
        }
    }

}
