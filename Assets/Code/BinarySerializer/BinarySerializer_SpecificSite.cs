/*
 * Stores the SpecificSite enum as its Int32 value and casts it back, so the stored numbers change
 * meaning if enum members are renumbered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_SpecificSite
    {
        public static Priderel.Core.SpecificSite Deserialize(BinaryReader bs)
        {
            Priderel.Core.SpecificSite o = new Priderel.Core.SpecificSite();
            // The cast accepts any int without error, including one that no member has.
            o = (Priderel.Core.SpecificSite)bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.SpecificSite o)
        {
            bs.Write((int)o);
        }
    }
}

