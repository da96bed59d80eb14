/*
 * Writes an Exchange to a binary stream and reads it back in the same field order: a presence flag
 * for the object, a flag before each string and list, and the Id last. Shops are handed to
 * BinarySerializer_Shop, which can write a nested Exchange in turn, so the two classes recurse
 * into each other. Serialize and Deserialize must change together, because the format carries no
 * field names and no lengths other than list counts and string prefixes.
 */
using System.IO;
using Priderel.Core;

namespace BinarySerializer
{
    public class BinarySerializer_Exchange
    {
        public static Exchange Deserialize(BinaryReader bs)
        {
            Exchange ret = new Exchange();
            // A leading false means a null Exchange was written, and nothing more is read for it.
            if (!bs.ReadBoolean()) return null;
            if (bs.ReadBoolean()) ret.Name = bs.ReadString();
            if (bs.ReadBoolean()) ret.Image = bs.ReadString();
            if (bs.ReadBoolean()) ret.Title = bs.ReadString();
            if (bs.ReadBoolean()) ret.Description = bs.ReadString();
            // An absent list stays null, while a present empty list comes back empty because it
            // was written as true followed by a count of 0.
            if (bs.ReadBoolean())
            {
                ret.Shops = new System.Collections.Generic.List<Shop>();
                int count = bs.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    ret.Shops.Add(BinarySerializer_Shop.Deserialize(bs));
                }
            }
            if (bs.ReadBoolean())
            {
                ret.SettingIds = new System.Collections.Generic.List<int>();
                int count = bs.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    ret.SettingIds.Add(bs.ReadInt32());
                }
            }
            // Id has no flag because it is an int, so it is always present and always comes last.
            ret.Id = bs.ReadInt32(); 
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Exchange o)
        {
            if (o == null)
            {
                bs.Write(false);
                return;
            }
            bs.Write(true);
            // Each string is a flag byte followed, when true, by BinaryWriter's length-prefixed
            // string; for example, Name "A" gives true, a length of 1, then the single character
            // byte.
            if (o.Name != null)
            {
                bs.Write(true); bs.Write(o.Name);
            }
            else
            {
                bs.Write(false);
            }
            if (o.Image != null)
            {
                bs.Write(true); bs.Write(o.Image);
            }
            else
            {
                bs.Write(false);
            }
            if (o.Title != null)
            {
                bs.Write(true); bs.Write(o.Title);
            }
            else
            {
                bs.Write(false);
            }
            if (o.Description != null)
            {
                bs.Write(true); bs.Write(o.Description);
            }
            else
            {
                bs.Write(false);
            }
            if (o.Shops != null)
            {
                bs.Write(true);
                bs.Write(o.Shops.Count);
                foreach (var item in o.Shops)
                {
                    BinarySerializer_Shop.Serialize(bs, item);
                }
            }
            else
            {
                bs.Write(false);
            }
            if (o.SettingIds != null)
            {
                bs.Write(true);
                bs.Write(o.SettingIds.Count);
                foreach (var item in o.SettingIds)
                {
                    bs.Write(item);
                }
            }
            else
            {
                bs.Write(false);
            }
            bs.Write(o.Id);
        }

        public static void SerializeCollection(BinaryWriter bs, System.Collections.Generic.IEnumerable<Exchange> c)
        {
            // Count and foreach each enumerate c, so c must yield the same items both times or the
            // count prefix will not match the entries that follow.
            bs.Write(System.Linq.Enumerable.Count(c));
            foreach (var item in c)
            {
                Serialize(bs, item);
            }
        }
        public static System.Collections.Generic.List<Exchange> DeserializeCollection(BinaryReader bs)
        {
            var ret = new System.Collections.Generic.List<Exchange>();
            int count = bs.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                // A count of zero or less leaves the list empty, and an entry written as a lone
                // false flag comes back as null.
                ret.Add(Deserialize(bs));
            }
            return ret;
        }
    }

}
