/*
 * Converts a Bargain, and lists of Bargains, to and from binary. Each object starts with a
 * presence byte. The strings, the offered Quality and the requirement list each get a flag byte,
 * while Stock and Id are plain four-byte integers. The requirement list is written as a flag, an
 * element count, then each element through the BaseQRequirement serializer, so the reader must
 * consume exactly that many nested records before it reaches Name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Bargain
    {
        public static Priderel.Core.Bargain Deserialize(BinaryReader bs)
        {
            Priderel.Core.Bargain o = new Priderel.Core.Bargain();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.Description = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.Teaser = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.Tags = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.Offer = BinarySerializer_Quality.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.Price = bs.ReadString();
            }
            // Price is stored as a string behind its own flag; Stock is the one unflagged integer
            // before the list.
            o.Stock = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                // A null list and an empty list stay distinct: null is one false byte, while empty
                // is true followed by a count of 0, which reads back as an empty list rather than
                // null.
                o.QualitiesRequired = new List<Priderel.Core.QAssoc.BaseClasses.BaseQRequirement>();
                // The count is used as read; a negative value simply skips the loop and leaves the
                // list empty.
                int QualitiesRequired__Count = bs.ReadInt32();
                for(int i = 0; i < QualitiesRequired__Count ; ++i)
                {
                    o.QualitiesRequired.Add(BinarySerializer_BaseQRequirement.Deserialize(bs));
                }
            }
            if(bs.ReadBoolean())
            {
                o.Name = bs.ReadString();
            }
            o.Id = bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.Bargain o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.Description != null)
            {
                bs.Write(true);
                bs.Write(o.Description);
            }
            else
            bs.Write(false);
            if(o.Teaser != null)
            {
                bs.Write(true);
                bs.Write(o.Teaser);
            }
            else
            bs.Write(false);
            if(o.Tags != null)
            {
                bs.Write(true);
                bs.Write(o.Tags);
            }
            else
            bs.Write(false);
            if(o.Offer != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.Offer);
            }
            else
            bs.Write(false);
            if(o.Price != null)
            {
                bs.Write(true);
                bs.Write(o.Price);
            }
            else
            bs.Write(false);
            bs.Write(o.Stock);
            if(o.QualitiesRequired != null)
            {
                bs.Write(true);
                bs.Write((Int32)o.QualitiesRequired.Count);
                foreach(var QualitiesRequired__Element in o.QualitiesRequired)
                {
                    BinarySerializer_BaseQRequirement.Serialize(bs,QualitiesRequired__Element);
                }
            }
            else
            bs.Write(false);
            if(o.Name != null)
            {
                bs.Write(true);
                bs.Write(o.Name);
            }
            else
            bs.Write(false);
            bs.Write(o.Id);
        }
        public static void SerializeCollection(BinaryWriter bs, IEnumerable<Priderel.Core.Bargain> c)
        {
            // Count() and the foreach both walk the sequence, so it has to yield the same Bargains
            // each time.
            bs.Write((Int32)c.Count());
            foreach(var o in c)
            {
                BinarySerializer_Bargain.Serialize(bs, o);
            }
        }

        public static List<Priderel.Core.Bargain> DeserializeCollection(BinaryReader bs)
        {
            var c = new List<Priderel.Core.Bargain>();
            // Always returns a list, empty for a count of zero; Bargains written as null come back
            // as null entries.
            var entityCount = bs.ReadInt32();
            for(var i =0; i < entityCount ; i++){
                c.Add(BinarySerializer_Bargain.Deserialize(bs));
            }
            return c;
        }

    }
}

