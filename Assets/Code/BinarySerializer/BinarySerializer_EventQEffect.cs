/*
 * Writes and reads an event's quality effect as a presence byte followed by its fields in one
 * fixed order, which Serialize and Deserialize must share exactly. Nullable integers and strings
 * each get a flag byte before their value. The two qualities go to the quality serializer behind
 * their own flags, while Level, ForceEquip and Id are always written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_EventQEffect
    {
        /// <summary>
        /// Returns null when the leading byte is false; otherwise fills a new effect field by
        /// field, leaving each flagged-off field at its constructed value.
        /// </summary>
        public static Priderel.Core.QAssoc.EventQEffect Deserialize(BinaryReader bs)
        {
            Priderel.Core.QAssoc.EventQEffect o = new Priderel.Core.QAssoc.EventQEffect();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.AssociatedQuality = BinarySerializer_Quality.Deserialize(bs);
            }
            // Level has no flag and always takes four bytes, unlike the nullable integers that
            // follow.
            o.Level = bs.ReadInt32();
            // For nullable integers the flag separates null from zero: a SetToExactly of 0 is
            // written as five bytes (01 then four zero bytes), while null is the single byte 00.
            if(bs.ReadBoolean())
            {
                o.SetToExactly = bs.ReadInt32();
            }
            if(bs.ReadBoolean())
            {
                o.OnlyIfAtLeast = bs.ReadInt32();
            }
            if(bs.ReadBoolean())
            {
                o.OnlyIfNoMoreThan = bs.ReadInt32();
            }
            if(bs.ReadBoolean())
            {
                o.SetToExactlyAdvanced = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.ChangeByAdvanced = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.OnlyIfAtLeastAdvanced = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.OnlyIfNoMoreThanAdvanced = bs.ReadString();
            }
            // ForceEquip is a bare byte between the advanced strings and TargetQuality; moving it
            // on only one side would shift every later read.
            o.ForceEquip = bs.ReadBoolean();
            if(bs.ReadBoolean())
            {
                o.TargetQuality = BinarySerializer_Quality.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.TargetLevel = bs.ReadInt32();
            }
            if(bs.ReadBoolean())
            {
                o.CompletionMessage = bs.ReadString();
            }
            o.Id = bs.ReadInt32();
            return o;
        }

        /// <summary>
        /// Mirrors Deserialize write for write; a null effect becomes one false byte.
        /// </summary>
        public static void Serialize(BinaryWriter bs, Priderel.Core.QAssoc.EventQEffect o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.AssociatedQuality != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.AssociatedQuality);
            }
            else
            bs.Write(false);
            bs.Write(o.Level);
            if(o.SetToExactly != null)
            {
                bs.Write(true);
                // Value is read only after the null check, so this unwrap cannot throw.
                bs.Write(o.SetToExactly.Value);
            }
            else
            bs.Write(false);
            if(o.OnlyIfAtLeast != null)
            {
                bs.Write(true);
                bs.Write(o.OnlyIfAtLeast.Value);
            }
            else
            bs.Write(false);
            if(o.OnlyIfNoMoreThan != null)
            {
                bs.Write(true);
                bs.Write(o.OnlyIfNoMoreThan.Value);
            }
            else
            bs.Write(false);
            if(o.SetToExactlyAdvanced != null)
            {
                bs.Write(true);
                bs.Write(o.SetToExactlyAdvanced);
            }
            else
            bs.Write(false);
            if(o.ChangeByAdvanced != null)
            {
                bs.Write(true);
                bs.Write(o.ChangeByAdvanced);
            }
            else
            bs.Write(false);
            if(o.OnlyIfAtLeastAdvanced != null)
            {
                bs.Write(true);
                bs.Write(o.OnlyIfAtLeastAdvanced);
            }
            else
            bs.Write(false);
            if(o.OnlyIfNoMoreThanAdvanced != null)
            {
                bs.Write(true);
                bs.Write(o.OnlyIfNoMoreThanAdvanced);
            }
            else
            bs.Write(false);
            bs.Write(o.ForceEquip);
            if(o.TargetQuality != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.TargetQuality);
            }
            else
            bs.Write(false);
            if(o.TargetLevel != null)
            {
                bs.Write(true);
                bs.Write(o.TargetLevel.Value);
            }
            else
            bs.Write(false);
            if(o.CompletionMessage != null)
            {
                bs.Write(true);
                bs.Write(o.CompletionMessage);
            }
            else
            bs.Write(false);
            // Id closes the record; nothing marks where it ends before whatever the caller writes
            // next.
            bs.Write(o.Id);
        }
    }
}

