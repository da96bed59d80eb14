/*
 * Stores the Category enum as a bare four-byte integer with no presence flag. Reading casts the
 * integer back, so a number with no matching member is returned as is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Category
    {
        public static Priderel.Interfaces.Enums.Category Deserialize(BinaryReader bs)
        {
            Priderel.Interfaces.Enums.Category o = new Priderel.Interfaces.Enums.Category();
            o = (Priderel.Interfaces.Enums.Category)bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.Category o)
        {
            bs.Write((int)o);
        }
    }
}

