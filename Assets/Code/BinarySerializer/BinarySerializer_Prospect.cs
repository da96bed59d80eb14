/*
 * Converts prospects to and from the binary stream, along with their setting, requested quality,
 * requirement and effect lists, and completions. Serialize and Deserialize share one field order.
 * Optional fields sit behind a flag byte, and lists behind a flag plus an Int32 count. Completions
 * go through the completion serializer, which can itself write a full prospect, so a prospect
 * graph is written as nested copies rather than references. The collection methods frame a run of
 * prospects with their number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Prospect
    {
        /// <summary>
        /// Returns a new prospect, or null when the first byte is false, reading fields in the
        /// order Serialize wrote them.
        /// </summary>
        public static Priderel.Core.Prospect Deserialize(BinaryReader bs)
        {
            Priderel.Core.Prospect o = new Priderel.Core.Prospect();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.Description = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.Tags = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.Setting = BinarySerializer_Setting.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.Request = BinarySerializer_Quality.Deserialize(bs);
            }
            // Demand is always present as four bytes, between Request and Payment.
            o.Demand = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                o.Payment = bs.ReadString();
            }
            // Requirement and effect lists hold base-class entries, each handed to the base-class
            // serializer. An empty list reads back as an empty list, while a false flag leaves the
            // property as constructed.
            if(bs.ReadBoolean())
            {
                o.QualitiesRequired = new List<Priderel.Core.QAssoc.BaseClasses.BaseQRequirement>();
                int QualitiesRequired__Count = bs.ReadInt32();
                for(int i = 0; i < QualitiesRequired__Count ; ++i)
                {
                    o.QualitiesRequired.Add(BinarySerializer_BaseQRequirement.Deserialize(bs));
                }
            }
            if(bs.ReadBoolean())
            {
                o.QualitiesAffected = new List<Priderel.Core.QAssoc.BaseClasses.BaseQEffect>();
                int QualitiesAffected__Count = bs.ReadInt32();
                for(int i = 0; i < QualitiesAffected__Count ; ++i)
                {
                    o.QualitiesAffected.Add(BinarySerializer_BaseQEffect.Deserialize(bs));
                }
            }
            // Each completion may contain a prospect record of its own, so this loop can descend
            // through further prospects before this prospect's Name and Id are read.
            if(bs.ReadBoolean())
            {
                o.Completions = new List<Priderel.Core.ProspectCompletion>();
                int Completions__Count = bs.ReadInt32();
                for(int i = 0; i < Completions__Count ; ++i)
                {
                    o.Completions.Add(BinarySerializer_ProspectCompletion.Deserialize(bs));
                }
            }
            if(bs.ReadBoolean())
            {
                o.Name = bs.ReadString();
            }
            o.Id = bs.ReadInt32();
            return o;
        }

        /// <summary>
        /// Writes the prospect in the order Deserialize reads it; a null prospect is one false
        /// byte.
        /// </summary>
        public static void Serialize(BinaryWriter bs, Priderel.Core.Prospect o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.Description != null)
            {
                bs.Write(true);
                bs.Write(o.Description);
            }
            else
            bs.Write(false);
            if(o.Tags != null)
            {
                bs.Write(true);
                bs.Write(o.Tags);
            }
            else
            bs.Write(false);
            if(o.Setting != null)
            {
                bs.Write(true);
                BinarySerializer_Setting.Serialize(bs, o.Setting);
            }
            else
            bs.Write(false);
            if(o.Request != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.Request);
            }
            else
            bs.Write(false);
            bs.Write(o.Demand);
            if(o.Payment != null)
            {
                bs.Write(true);
                bs.Write(o.Payment);
            }
            else
            bs.Write(false);
            if(o.QualitiesRequired != null)
            {
                bs.Write(true);
                bs.Write((Int32)o.QualitiesRequired.Count);
                foreach(var QualitiesRequired__Element in o.QualitiesRequired)
                {
                    BinarySerializer_BaseQRequirement.Serialize(bs,QualitiesRequired__Element);
                }
            }
            else
            bs.Write(false);
            if(o.QualitiesAffected != null)
            {
                bs.Write(true);
                bs.Write((Int32)o.QualitiesAffected.Count);
                foreach(var QualitiesAffected__Element in o.QualitiesAffected)
                {
                    BinarySerializer_BaseQEffect.Serialize(bs,QualitiesAffected__Element);
                }
            }
            else
            bs.Write(false);
            // Completions are written recursively. If a completion's Prospect leads back to a
            // prospect already being written, this method and the completion serializer call each
            // other without end, so the reachable graph must be acyclic.
            if(o.Completions != null)
            {
                bs.Write(true);
                bs.Write((Int32)o.Completions.Count);
                foreach(var Completions__Element in o.Completions)
                {
                    BinarySerializer_ProspectCompletion.Serialize(bs,Completions__Element);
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
        /// <summary>
        /// Writes the count, then each prospect. Count() and the loop each enumerate c, so it must
        /// yield the same items both times.
        /// </summary>
        public static void SerializeCollection(BinaryWriter bs, IEnumerable<Priderel.Core.Prospect> c)
        {
            bs.Write((Int32)c.Count());
            foreach(var o in c)
            {
                BinarySerializer_Prospect.Serialize(bs, o);
            }
        }

        /// <summary>
        /// Reads a count, then that many prospect records. A null record becomes a null entry, and
        /// a count of zero or less returns an empty list.
        /// </summary>
        public static List<Priderel.Core.Prospect> DeserializeCollection(BinaryReader bs)
        {
            var c = new List<Priderel.Core.Prospect>();
            var entityCount = bs.ReadInt32();
            for(var i =0; i < entityCount ; i++){
                c.Add(BinarySerializer_Prospect.Deserialize(bs));
            }
            return c;
        }

    }
}

