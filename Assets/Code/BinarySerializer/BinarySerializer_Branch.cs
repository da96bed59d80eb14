/*
 * Converts a Branch to and from binary. After the presence byte it writes three flagged strings,
 * then ActionCost, CurrencyCost and Ordering as plain integers. Next come five flagged Event
 * references, each encoded inline by the Event serializer, with the two rare-event chances between
 * them. It ends with a flagged list of branch requirements, a flagged Name, and Id. Deserialize
 * must follow the same order, reading each nested Event or requirement to its end before the next
 * Branch field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Branch
    {
        public static Priderel.Core.Branch Deserialize(BinaryReader bs)
        {
            Priderel.Core.Branch o = new Priderel.Core.Branch();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.Description = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.Image = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.ButtonText = bs.ReadString();
            }
            // ActionCost, CurrencyCost and Ordering are always present as four-byte integers, with
            // no flag.
            o.ActionCost = bs.ReadInt32();
            o.CurrencyCost = bs.ReadInt32();
            o.Ordering = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                // Each of the five events is read only after a true flag and is decoded by the
                // Event serializer at this position. The byte length of a Branch therefore depends
                // on those nested records.
                o.ParentEvent = BinarySerializer_Event.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.DefaultEvent = BinarySerializer_Event.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.SuccessEvent = BinarySerializer_Event.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.RareDefaultEvent = BinarySerializer_Event.Deserialize(bs);
            }
            // A rare-event chance is written even when its event is null, so a chance of, say, 10
            // survives with no event attached. Each chance sits directly after its own event.
            o.RareDefaultEventChance = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                o.RareSuccessEvent = BinarySerializer_Event.Deserialize(bs);
            }
            o.RareSuccessEventChance = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                // A null requirement list reads back as null, while a list written with count 0
                // reads back empty. Elements are BranchQRequirement records, not the base
                // requirement used by Bargain.
                o.QualitiesRequired = new List<Priderel.Core.QAssoc.BranchQRequirement>();
                int QualitiesRequired__Count = bs.ReadInt32();
                for(int i = 0; i < QualitiesRequired__Count ; ++i)
                {
                    o.QualitiesRequired.Add(BinarySerializer_BranchQRequirement.Deserialize(bs));
                }
            }
            if(bs.ReadBoolean())
            {
                o.Name = bs.ReadString();
            }
            o.Id = bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.Branch o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.Description != null)
            {
                bs.Write(true);
                bs.Write(o.Description);
            }
            else
            bs.Write(false);
            if(o.Image != null)
            {
                bs.Write(true);
                bs.Write(o.Image);
            }
            else
            bs.Write(false);
            if(o.ButtonText != null)
            {
                bs.Write(true);
                bs.Write(o.ButtonText);
            }
            else
            bs.Write(false);
            bs.Write(o.ActionCost);
            bs.Write(o.CurrencyCost);
            bs.Write(o.Ordering);
            if(o.ParentEvent != null)
            {
                bs.Write(true);
                BinarySerializer_Event.Serialize(bs, o.ParentEvent);
            }
            else
            bs.Write(false);
            if(o.DefaultEvent != null)
            {
                bs.Write(true);
                BinarySerializer_Event.Serialize(bs, o.DefaultEvent);
            }
            else
            bs.Write(false);
            if(o.SuccessEvent != null)
            {
                bs.Write(true);
                BinarySerializer_Event.Serialize(bs, o.SuccessEvent);
            }
            else
            bs.Write(false);
            if(o.RareDefaultEvent != null)
            {
                bs.Write(true);
                BinarySerializer_Event.Serialize(bs, o.RareDefaultEvent);
            }
            else
            bs.Write(false);
            bs.Write(o.RareDefaultEventChance);
            if(o.RareSuccessEvent != null)
            {
                bs.Write(true);
                BinarySerializer_Event.Serialize(bs, o.RareSuccessEvent);
            }
            else
            bs.Write(false);
            bs.Write(o.RareSuccessEventChance);
            if(o.QualitiesRequired != null)
            {
                bs.Write(true);
                // For example, a list of two requirements writes true, the Int32 2, and then two
                // BranchQRequirement records in list order.
                bs.Write((Int32)o.QualitiesRequired.Count);
                foreach(var QualitiesRequired__Element in o.QualitiesRequired)
                {
                    BinarySerializer_BranchQRequirement.Serialize(bs,QualitiesRequired__Element);
                }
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

