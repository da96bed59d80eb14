/*
 * Writes and reads a BaseQRequirement as a presence byte, a flagged associated Quality, flagged
 * nullable MinLevel and MaxLevel, flagged MinAdvanced and MaxAdvanced strings, and an unflagged
 * Id. Bargain lists hold these records back to back, so every read here must consume exactly what
 * Serialize wrote or the next element is misread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_BaseQRequirement
    {
        public static Priderel.Core.QAssoc.BaseClasses.BaseQRequirement Deserialize(BinaryReader bs)
        {
            Priderel.Core.QAssoc.BaseClasses.BaseQRequirement o = new Priderel.Core.QAssoc.BaseClasses.BaseQRequirement();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.AssociatedQuality = BinarySerializer_Quality.Deserialize(bs);
            }
            // MinLevel and MaxLevel are independent: either, both or neither may be present. A
            // bound of 0 is written as true plus 0 and reads back as 0, not null.
            if(bs.ReadBoolean())
            {
                o.MinLevel = bs.ReadInt32();
            }
            if(bs.ReadBoolean())
            {
                o.MaxLevel = bs.ReadInt32();
            }
            if(bs.ReadBoolean())
            {
                o.MinAdvanced = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.MaxAdvanced = bs.ReadString();
            }
            // Id is always the last four bytes of the record.
            o.Id = bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.QAssoc.BaseClasses.BaseQRequirement o)
        {
            // A null requirement inside a list becomes one false byte and reads back as a null
            // entry.
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.AssociatedQuality != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.AssociatedQuality);
            }
            else
            bs.Write(false);
            if(o.MinLevel != null)
            {
                bs.Write(true);
                bs.Write(o.MinLevel.Value);
            }
            else
            bs.Write(false);
            if(o.MaxLevel != null)
            {
                bs.Write(true);
                bs.Write(o.MaxLevel.Value);
            }
            else
            bs.Write(false);
            if(o.MinAdvanced != null)
            {
                bs.Write(true);
                bs.Write(o.MinAdvanced);
            }
            else
            bs.Write(false);
            if(o.MaxAdvanced != null)
            {
                bs.Write(true);
                bs.Write(o.MaxAdvanced);
            }
            else
            bs.Write(false);
            bs.Write(o.Id);
        }
    }
}

