/*
 * Converts an Area to and from a binary stream and also reads or writes whole lists of Areas.
 * Serialize writes one presence byte, then every field in a fixed order, with a true/false flag
 * before each string or nested object so that null survives the round trip. Deserialize reads back
 * exactly the same sequence. Nested Quality and World values are encoded inline by their own
 * serializers at their position. Nothing in the bytes names a field or a version, so the two
 * methods must always change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Area
    {
        /// <summary>
        /// Each read must match Serialize field for field; if the stream ends early, BinaryReader
        /// throws EndOfStreamException.
        /// </summary>
        public static Priderel.Core.Area Deserialize(BinaryReader bs)
        {
            Priderel.Core.Area o = new Priderel.Core.Area();
            // A false byte means a null Area was written, so the freshly built object is dropped
            // and null is returned.
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.Description = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.ImageName = bs.ReadString();
            }
            o.HideName = bs.ReadBoolean();
            o.MarketAccessPermitted = bs.ReadBoolean();
            o.RandomPostcard = bs.ReadBoolean();
            o.MapX = bs.ReadInt32();
            o.MapY = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                o.MoveMessage = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.UnlocksWithQuality = BinarySerializer_Quality.Deserialize(bs);
            }
            o.PremiumSubRequired = bs.ReadBoolean();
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

        public static void Serialize(BinaryWriter bs, Priderel.Core.Area o)
        {
            // With every optional field null, an Area takes 23 bytes: 1 presence byte, 6 one-byte
            // flags, 4 plain booleans, and 3 four-byte integers (MapX, MapY, Id). A null Area is
            // the single false byte.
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
            bs.Write(o.HideName);
            bs.Write(o.MarketAccessPermitted);
            bs.Write(o.RandomPostcard);
            bs.Write(o.MapX);
            bs.Write(o.MapY);
            if(o.MoveMessage != null)
            {
                bs.Write(true);
                bs.Write(o.MoveMessage);
            }
            else
            bs.Write(false);
            if(o.UnlocksWithQuality != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.UnlocksWithQuality);
            }
            else
            bs.Write(false);
            bs.Write(o.PremiumSubRequired);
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
        public static void SerializeCollection(BinaryWriter bs, IEnumerable<Priderel.Core.Area> c)
        {
            // Count() enumerates the sequence once and the foreach enumerates it again. The
            // sequence must yield the same items both times, or the stored count will not match
            // the records that follow it.
            bs.Write((Int32)c.Count());
            foreach(var o in c)
            {
                BinarySerializer_Area.Serialize(bs, o);
            }
        }

        public static List<Priderel.Core.Area> DeserializeCollection(BinaryReader bs)
        {
            var c = new List<Priderel.Core.Area>();
            // A count of zero or less yields an empty list; the result is never null, though
            // entries read from a false presence byte are null.
            var entityCount = bs.ReadInt32();
            for(var i =0; i < entityCount ; i++){
                c.Add(BinarySerializer_Area.Deserialize(bs));
            }
            return c;
        }

    }
}

