/*
 * Writes a QEnhancement as a presence flag, its Level, an optional AssociatedQuality handled by
 * BinarySerializer_Quality, and its Id, and reads those back in the same order.
 */
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_QEnhancement
    {
        public static Priderel.Core.QAssoc.QEnhancement Deserialize(BinaryReader bs)
        {
            Priderel.Core.QAssoc.QEnhancement ret = new Priderel.Core.QAssoc.QEnhancement();
            if (!bs.ReadBoolean()) return null;
            // Level and Id are ints with no flag, so they are always written and read, even when
            // AssociatedQuality is absent.
            ret.Level = bs.ReadInt32();
            if (bs.ReadBoolean()) ret.AssociatedQuality = BinarySerializer_Quality.Deserialize(bs);
            ret.Id = bs.ReadInt32(); 
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.QAssoc.QEnhancement o)
        {
            if (o == null)
            {
                bs.Write(false);
                return;
            }
            bs.Write(true);
            bs.Write(o.Level);
            if (o.AssociatedQuality != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.AssociatedQuality);
            }
            else
            {
                bs.Write(false);
            }
            bs.Write(o.Id);
        }

    }

}
