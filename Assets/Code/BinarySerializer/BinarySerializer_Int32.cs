/*
 * Deserialize returns zero without reading any bytes and Serialize writes nothing, so an Int32
 * passed through these methods takes no space in the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Int32
    {
        public static System.Int32 Deserialize(BinaryReader bs)
        {
            System.Int32 o = new System.Int32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, System.Int32 o)
        {
        }
    }
}

