/*
 * Stores a living story as a presence byte, an optional subscription message, an optional name and
 * a mandatory Id, read back in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_LivingStory
    {
        /// <summary>
        /// Example: SubscriptionMessage null, Name "Ab" and Id 7 give 01, 00, 01, the length 02,
        /// the two name bytes, then 07 00 00 00, ten bytes in all.
        /// </summary>
        public static Priderel.Core.LivingStory Deserialize(BinaryReader bs)
        {
            Priderel.Core.LivingStory o = new Priderel.Core.LivingStory();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.SubscriptionMessage = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.Name = bs.ReadString();
            }
            o.Id = bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.LivingStory o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.SubscriptionMessage != null)
            {
                bs.Write(true);
                bs.Write(o.SubscriptionMessage);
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

