/*
 * Converts an event, and everything it references, to and from a flat binary stream written with
 * BinaryWriter and read back with BinaryReader. Serialize and Deserialize walk the same fields in
 * the same order, and the stream carries no field names or tags, so a reader stays aligned only
 * because each write has a matching read. Optional fields are preceded by a one-byte flag, lists
 * by a flag and an Int32 count, and each nested object is handed to the serializer class for its
 * type. The collection methods prefix a run of events with their number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Event
    {
        /// <summary>
        /// Reads one event record in exactly the order Serialize wrote it and returns a fresh
        /// instance, or null when the leading flag is false. A field whose flag is false keeps
        /// whatever the new Event was constructed with. If the stream ends early, BinaryReader
        /// throws and no object is returned.
        /// </summary>
        public static Priderel.Core.Event Deserialize(BinaryReader bs)
        {
            Priderel.Core.Event o = new Priderel.Core.Event();
            // Consumes the presence byte Serialize writes first; a null event's record is this
            // single byte and nothing follows it.
            if(!bs.ReadBoolean()) return null;
            // Each optional string is a flag byte followed, when true, by a length-prefixed
            // string; a Description of "Ab" takes four bytes (flag 01, length 02, then the two
            // UTF-8 bytes), and a null one takes the single byte 00.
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
                o.SecondImage = bs.ReadString();
            }
            // These four values have no flag here; whatever their serializers write must be read
            // at exactly this point, between SecondImage and Distribution.
            o.Category = BinarySerializer_EventCategory.Deserialize(bs);
            o.Urgency = BinarySerializer_Urgency.Deserialize(bs);
            o.Frequency = BinarySerializer_Frequency.Deserialize(bs);
            o.Distribution = bs.ReadInt32();
            o.Stickiness = BinarySerializer_Stickiness.Deserialize(bs);
            o.ChallengeLevel = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                o.ExoticEffects = bs.ReadString();
            }
            // The three booleans are always present, one byte each, with no flag in front.
            o.ShowAsMessage = bs.ReadBoolean();
            o.CanGoBack = bs.ReadBoolean();
            o.Autofire = bs.ReadBoolean();
            // A nested object is read only when its flag is true; otherwise none of it is in the
            // stream and the property keeps its constructed value.
            if(bs.ReadBoolean())
            {
                o.World = BinarySerializer_World.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.Deck = BinarySerializer_Deck.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.Setting = BinarySerializer_Setting.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.SwitchToSetting = BinarySerializer_Setting.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.LimitedToArea = BinarySerializer_Area.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.MoveToArea = BinarySerializer_Area.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.MoveToDomicile = BinarySerializer_Domicile.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.LivingStory = BinarySerializer_LivingStory.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                // A linked event is stored inline as a complete event record, with its own
                // presence byte, right after this flag. Each reference read here becomes a
                // separate new instance, even if several fields pointed to one object when it was
                // written.
                o.LinkToEvent = BinarySerializer_Event.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.ParentBranch = BinarySerializer_Branch.Deserialize(bs);
            }
            // A list is a flag, then an Int32 count, then that many element records. A count of
            // zero gives an empty list, which differs from a false flag, where the property is
            // left as constructed. A negative count reads no elements.
            if(bs.ReadBoolean())
            {
                o.QualitiesRequired = new List<Priderel.Core.QAssoc.EventQRequirement>();
                int QualitiesRequired__Count = bs.ReadInt32();
                for(int i = 0; i < QualitiesRequired__Count ; ++i)
                {
                    // Each element record begins with its own presence byte, so a null element
                    // written by Serialize comes back as a null entry.
                    o.QualitiesRequired.Add(BinarySerializer_EventQRequirement.Deserialize(bs));
                }
            }
            if(bs.ReadBoolean())
            {
                o.QualitiesAffected = new List<Priderel.Core.QAssoc.EventQEffect>();
                int QualitiesAffected__Count = bs.ReadInt32();
                for(int i = 0; i < QualitiesAffected__Count ; ++i)
                {
                    o.QualitiesAffected.Add(BinarySerializer_EventQEffect.Deserialize(bs));
                }
            }
            if(bs.ReadBoolean())
            {
                o.ChildBranches = new List<Priderel.Core.Branch>();
                int ChildBranches__Count = bs.ReadInt32();
                for(int i = 0; i < ChildBranches__Count ; ++i)
                {
                    o.ChildBranches.Add(BinarySerializer_Branch.Deserialize(bs));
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
        /// Writes a presence byte, then the fields in the fixed order Deserialize expects. Any
        /// field added, removed or moved here must change identically in Deserialize, or every
        /// later read in the stream is misaligned.
        /// </summary>
        public static void Serialize(BinaryWriter bs, Priderel.Core.Event o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            // Only null counts as absent; any non-null string is written after a true flag,
            // whatever its length.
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
            if(o.SecondImage != null)
            {
                bs.Write(true);
                bs.Write(o.SecondImage);
            }
            else
            bs.Write(false);
            BinarySerializer_EventCategory.Serialize(bs, o.Category);
            BinarySerializer_Urgency.Serialize(bs, o.Urgency);
            BinarySerializer_Frequency.Serialize(bs, o.Frequency);
            bs.Write(o.Distribution);
            BinarySerializer_Stickiness.Serialize(bs, o.Stickiness);
            bs.Write(o.ChallengeLevel);
            if(o.ExoticEffects != null)
            {
                bs.Write(true);
                bs.Write(o.ExoticEffects);
            }
            else
            bs.Write(false);
            bs.Write(o.ShowAsMessage);
            bs.Write(o.CanGoBack);
            bs.Write(o.Autofire);
            if(o.World != null)
            {
                bs.Write(true);
                BinarySerializer_World.Serialize(bs, o.World);
            }
            else
            bs.Write(false);
            if(o.Deck != null)
            {
                bs.Write(true);
                BinarySerializer_Deck.Serialize(bs, o.Deck);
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
            if(o.SwitchToSetting != null)
            {
                bs.Write(true);
                BinarySerializer_Setting.Serialize(bs, o.SwitchToSetting);
            }
            else
            bs.Write(false);
            if(o.LimitedToArea != null)
            {
                bs.Write(true);
                BinarySerializer_Area.Serialize(bs, o.LimitedToArea);
            }
            else
            bs.Write(false);
            if(o.MoveToArea != null)
            {
                bs.Write(true);
                BinarySerializer_Area.Serialize(bs, o.MoveToArea);
            }
            else
            bs.Write(false);
            if(o.MoveToDomicile != null)
            {
                bs.Write(true);
                BinarySerializer_Domicile.Serialize(bs, o.MoveToDomicile);
            }
            else
            bs.Write(false);
            if(o.LivingStory != null)
            {
                bs.Write(true);
                BinarySerializer_LivingStory.Serialize(bs, o.LivingStory);
            }
            else
            bs.Write(false);
            // The linked event is written recursively through this same method, so a chain of
            // LinkToEvent references must end in null. A loop back to an event already being
            // written would recurse without end, and an event reached by several paths is written
            // once per path.
            if(o.LinkToEvent != null)
            {
                bs.Write(true);
                BinarySerializer_Event.Serialize(bs, o.LinkToEvent);
            }
            else
            bs.Write(false);
            if(o.ParentBranch != null)
            {
                bs.Write(true);
                BinarySerializer_Branch.Serialize(bs, o.ParentBranch);
            }
            else
            bs.Write(false);
            // The count goes before the elements so that Deserialize knows how many element
            // records to read.
            if(o.QualitiesRequired != null)
            {
                bs.Write(true);
                bs.Write((Int32)o.QualitiesRequired.Count);
                foreach(var QualitiesRequired__Element in o.QualitiesRequired)
                {
                    BinarySerializer_EventQRequirement.Serialize(bs,QualitiesRequired__Element);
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
                    BinarySerializer_EventQEffect.Serialize(bs,QualitiesAffected__Element);
                }
            }
            else
            bs.Write(false);
            if(o.ChildBranches != null)
            {
                bs.Write(true);
                bs.Write((Int32)o.ChildBranches.Count);
                foreach(var ChildBranches__Element in o.ChildBranches)
                {
                    BinarySerializer_Branch.Serialize(bs,ChildBranches__Element);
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
        /// Writes the number of events, then each event record. Count() and the foreach both
        /// enumerate c, so the sequence must yield the same items both times; a null entry becomes
        /// a single false byte.
        /// </summary>
        public static void SerializeCollection(BinaryWriter bs, IEnumerable<Priderel.Core.Event> c)
        {
            bs.Write((Int32)c.Count());
            foreach(var o in c)
            {
                BinarySerializer_Event.Serialize(bs, o);
            }
        }

        /// <summary>
        /// Reads the count written by SerializeCollection, then that many event records. Null
        /// records become null entries, and a count of zero or less returns an empty list.
        /// </summary>
        public static List<Priderel.Core.Event> DeserializeCollection(BinaryReader bs)
        {
            var c = new List<Priderel.Core.Event>();
            var entityCount = bs.ReadInt32();
            for(var i =0; i < entityCount ; i++){
                c.Add(BinarySerializer_Event.Deserialize(bs));
            }
            return c;
        }

    }
}

