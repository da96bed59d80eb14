/*
 * Writes a Shop to a binary stream and reads it back field by field: a presence flag, flagged
 * Name, Image and Description, Ordering, an optional nested Exchange, two flagged lists, then Id.
 * Each list is a count followed by items delegated to the Availability and ShopQRequirement
 * serializers. Objects are written by value, not by reference, so a Shop or Exchange reached twice
 * is written twice and read back as separate instances.
 */
using System.IO;
using Priderel.Core;

namespace BinarySerializer
{
    public class BinarySerializer_Shop
    {
        public static Shop Deserialize(BinaryReader bs)
        {
            Shop ret = new Shop();
            if (!bs.ReadBoolean()) return null;
            if (bs.ReadBoolean()) ret.Name = bs.ReadString();
            if (bs.ReadBoolean()) ret.Image = bs.ReadString();
            if (bs.ReadBoolean()) ret.Description = bs.ReadString();
            // Ordering is an int, so it is always written and read with no presence flag.
            ret.Ordering = bs.ReadInt32();
            // A present Exchange costs two true bytes: this one, and the one that
            // BinarySerializer_Exchange writes for itself.
            if (bs.ReadBoolean()) ret.Exchange = BinarySerializer_Exchange.Deserialize(bs);
            if (bs.ReadBoolean())
            {
                // A null list stays null, while an empty list is written as true plus a count of 0
                // and reads back empty.
                ret.Availabilities = new System.Collections.Generic.List<Availability>();
                int count = bs.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    ret.Availabilities.Add(BinarySerializer_Availability.Deserialize(bs));
                }
            }
            if (bs.ReadBoolean())
            {
                ret.QualitiesRequired = new System.Collections.Generic.List<Priderel.Core.QAssoc.ShopQRequirement>();
                int count = bs.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    ret.QualitiesRequired.Add(BinarySerializer_ShopQRequirement.Deserialize(bs));
                }
            }
            ret.Id = bs.ReadInt32();
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Shop o)
        {
            if (o == null)
            {
                bs.Write(false);
                return;
            }
            bs.Write(true);
            if (o.Name != null)
            {
                bs.Write(true); bs.Write(o.Name);
            }
            else
            {
                bs.Write(false);
            }
            if (o.Image != null)
            {
                bs.Write(true); bs.Write(o.Image);
            }
            else
            {
                bs.Write(false);
            }
            if (o.Description != null)
            {
                bs.Write(true); bs.Write(o.Description);
            }
            else
            {
                bs.Write(false);
            }
            bs.Write(o.Ordering);
            if (o.Exchange != null)
            {
                bs.Write(true);
                BinarySerializer_Exchange.Serialize(bs, o.Exchange);
            }
            else
            {
                bs.Write(false);
            }
            // Each list is written as true, its Count, then every item; Deserialize reads the
            // count and loops that many times, so the item serializers must consume exactly what
            // they wrote.
            if (o.Availabilities != null)
            {
                bs.Write(true);
                bs.Write(o.Availabilities.Count);
                foreach (var item in o.Availabilities)
                {
                    BinarySerializer_Availability.Serialize(bs, item);
                }
            }
            else
            {
                bs.Write(false);
            }
            if (o.QualitiesRequired != null)
            {
                bs.Write(true);
                bs.Write(o.QualitiesRequired.Count);
                foreach (var item in o.QualitiesRequired)
                {
                    BinarySerializer_ShopQRequirement.Serialize(bs, item);
                }
            }
            else
            {
                bs.Write(false);
            }
            bs.Write(o.Id);
        }
    }

}
