/*
 * Serializes a BaseQPossession as a presence byte, then its fields in fixed order. These are a
 * flagged associated Quality; the always-present Level, XP and EffectiveLevelModifier; then a
 * flagged Name, target Quality, TargetLevel and CompletionMessage; and finally Id. Deserialize
 * returns null when the presence byte is false and otherwise fills a new object in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_BaseQPossession
    {
        public static Priderel.Core.QAssoc.BaseClasses.BaseQPossession Deserialize(BinaryReader bs)
        {
            Priderel.Core.QAssoc.BaseClasses.BaseQPossession o = new Priderel.Core.QAssoc.BaseClasses.BaseQPossession();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.AssociatedQuality = BinarySerializer_Quality.Deserialize(bs);
            }
            // With every optional field absent, a record is 22 bytes: 1 presence byte, 5 flags,
            // and four Int32 values (Level, XP, EffectiveLevelModifier, Id).
            o.Level = bs.ReadInt32();
            o.XP = bs.ReadInt32();
            o.EffectiveLevelModifier = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                o.Name = bs.ReadString();
            }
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

        public static void Serialize(BinaryWriter bs, Priderel.Core.QAssoc.BaseClasses.BaseQPossession o)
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
            bs.Write(o.XP);
            bs.Write(o.EffectiveLevelModifier);
            if(o.Name != null)
            {
                bs.Write(true);
                bs.Write(o.Name);
            }
            else
            bs.Write(false);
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
                // TargetLevel is nullable, so its Int32 follows only after a true flag.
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
            bs.Write(o.Id);
        }
    }
}

