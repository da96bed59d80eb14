/*
 * Writes and reads a prospect completion: a presence byte, an optional satisfaction message, an
 * optional prospect, optional requirement and effect lists, and a mandatory Id. It calls back into
 * the prospect serializer, so the two classes recurse into each other through Prospect and
 * Completions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_ProspectCompletion
    {
        /// <summary>
        /// Returns null on a false leading byte; otherwise fields come in the order Serialize wrote
        /// them, and each flagged-off field keeps its constructed value.
        /// </summary>
        public static Priderel.Core.ProspectCompletion Deserialize(BinaryReader bs)
        {
            Priderel.Core.ProspectCompletion o = new Priderel.Core.ProspectCompletion();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.SatisfactionMessage = bs.ReadString();
            }
            // The prospect is stored inline as a full record, so reading it may pull in that
            // prospect's own completions before this completion's lists are reached.
            if(bs.ReadBoolean())
            {
                o.Prospect = BinarySerializer_Prospect.Deserialize(bs);
            }
            // Each list is a flag, an Int32 count and that many base-class records; a negative
            // count reads no elements.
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
            o.Id = bs.ReadInt32();
            return o;
        }

        /// <summary>
        /// Mirrors Deserialize write for write; a null completion is written as one false byte.
        /// </summary>
        public static void Serialize(BinaryWriter bs, Priderel.Core.ProspectCompletion o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.SatisfactionMessage != null)
            {
                bs.Write(true);
                bs.Write(o.SatisfactionMessage);
            }
            else
            bs.Write(false);
            if(o.Prospect != null)
            {
                bs.Write(true);
                BinarySerializer_Prospect.Serialize(bs, o.Prospect);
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
            // Id is written last, matching Deserialize, which reads it last.
            bs.Write(o.Id);
        }
    }
}

