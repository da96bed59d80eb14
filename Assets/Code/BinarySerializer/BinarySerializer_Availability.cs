/*
 * Encodes an Availability as a presence byte, then two flagged inline Quality values, then Cost,
 * SellPrice and Id as four-byte integers. Deserialize returns null when the presence byte is false
 * and otherwise reads the same order back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Availability
    {
        public static Priderel.Core.Availability Deserialize(BinaryReader bs)
        {
            Priderel.Core.Availability o = new Priderel.Core.Availability();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.Quality = BinarySerializer_Quality.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.PurchaseQuality = BinarySerializer_Quality.Deserialize(bs);
            }
            // Cost, SellPrice and Id carry no flag, so all three are read even when both Quality
            // values were absent.
            o.Cost = bs.ReadInt32();
            o.SellPrice = bs.ReadInt32();
            o.Id = bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.Availability o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.Quality != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.Quality);
            }
            else
            bs.Write(false);
            if(o.PurchaseQuality != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.PurchaseQuality);
            }
            else
            bs.Write(false);
            bs.Write(o.Cost);
            bs.Write(o.SellPrice);
            bs.Write(o.Id);
        }
    }
}

