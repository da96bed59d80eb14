/*
 * Stores the Stickiness enum as its Int32 value and casts it back, with no presence flag, because
 * an enum value is never null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Stickiness
    {
        public static Priderel.Interfaces.Enums.Stickiness Deserialize(BinaryReader bs)
        {
            Priderel.Interfaces.Enums.Stickiness o = new Priderel.Interfaces.Enums.Stickiness();
            // The cast accepts any int without error, including one that no member has.
            o = (Priderel.Interfaces.Enums.Stickiness)bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.Stickiness o)
        {
            bs.Write((int)o);
        }
    }
}

