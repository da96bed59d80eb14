/*
 * Writes and reads a World as a presence flag, its SpecificSite as an Int32, a flagged Name, then
 * Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_World
    {
        public static Priderel.Core.World Deserialize(BinaryReader bs)
        {
            Priderel.Core.World o = new Priderel.Core.World();
            if(!bs.ReadBoolean()) return null;
            // SpecificSite has no flag of its own because an enum value is never null.
            o.SpecificSite = BinarySerializer_SpecificSite.Deserialize(bs);
            if(bs.ReadBoolean())
            {
                o.Name = bs.ReadString();
            }
            o.Id = bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.World o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            BinarySerializer_SpecificSite.Serialize(bs, o.SpecificSite);
            if(o.Name != null)
            {
                bs.Write(true);
                bs.Write(o.Name);
            }
            else
            bs.Write(false);
            bs.Write(o.Id);
        }
    }
}

