/*
 * Offers the same static Deserialize and Serialize pair for long values as the other serializers
 * here.
 */
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Int64
    {
        public static long Deserialize(BinaryReader bs)
        {
            long ret = 0;
            return ret;
        }

        public static void Serialize(BinaryWriter bs, long o)
        {
        }
    }

}
