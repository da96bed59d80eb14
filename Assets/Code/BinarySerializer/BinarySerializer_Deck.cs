/*
 * Encodes a Deck as a presence byte, then flagged Description and ImageName strings, Ordering, the
 * Availability value, DrawSize and MaxCards, a flagged inline World, a flagged Name, and Id. It
 * reads them back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Deck
    {
        public static Priderel.Core.Deck Deserialize(BinaryReader bs)
        {
            Priderel.Core.Deck o = new Priderel.Core.Deck();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.Description = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.ImageName = bs.ReadString();
            }
            o.Ordering = bs.ReadInt32();
            // Availability gets no flag on either side. Its bytes are whatever the Frequency
            // serializer produces, and both methods call it between Ordering and DrawSize.
            o.Availability = BinarySerializer_Frequency.Deserialize(bs);
            // DrawSize and MaxCards are plain four-byte integers and are not range-checked when
            // read.
            o.DrawSize = bs.ReadInt32();
            o.MaxCards = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                o.World = BinarySerializer_World.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.Name = bs.ReadString();
            }
            o.Id = bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.Deck o)
        {
            // A null Deck is written as one false byte, which Deserialize turns back into null.
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.Description != null)
            {
                bs.Write(true);
                bs.Write(o.Description);
            }
            else
            bs.Write(false);
            if(o.ImageName != null)
            {
                bs.Write(true);
                bs.Write(o.ImageName);
            }
            else
            bs.Write(false);
            bs.Write(o.Ordering);
            BinarySerializer_Frequency.Serialize(bs, o.Availability);
            bs.Write(o.DrawSize);
            bs.Write(o.MaxCards);
            if(o.World != null)
            {
                bs.Write(true);
                BinarySerializer_World.Serialize(bs, o.World);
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
    }
}

