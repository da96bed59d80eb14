/*
 * Converts a Quality to and from a flat binary stream, writing fields in one fixed order that
 * Deserialize reads back in exactly the same order. Each nullable field is preceded by a Boolean
 * presence flag, and each list by a flag and an Int32 count. Referenced qualities, events, areas
 * and list items are written inline through their own serializer classes. Serialize and
 * Deserialize must change together: a field added, removed or reordered in one shifts every later
 * read in the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Quality
    {
        /// <summary>
        /// Returns null when the leading presence flag is false. A field whose flag is false is not
        /// assigned, so it keeps whatever value the new Quality starts with.
        /// </summary>
        public static Priderel.Core.Quality Deserialize(BinaryReader bs)
        {
            Priderel.Core.Quality o = new Priderel.Core.Quality();
            // The object is built before this check, so a null entry still allocates a Quality
            // that is then discarded.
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
                o.Tag = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.CssClasses = bs.ReadString();
            }
            // These three are read with no presence flag, matching Serialize, which also hands
            // them straight to their serializers.
            o.Category = BinarySerializer_Category.Deserialize(bs);
            o.Nature = BinarySerializer_Nature.Deserialize(bs);
            o.AllowedOn = BinarySerializer_QualityAllowedOn.Deserialize(bs);
            if(bs.ReadBoolean())
            {
                o.Cap = bs.ReadInt32();
            }
            // Plain value fields carry no flag. BinaryReader reads each bool as one byte and each
            // int as four bytes.
            o.UsePyramidNumbers = bs.ReadBoolean();
            o.PyramidNumberIncreaseLimit = bs.ReadInt32();
            o.RelationshipCapable = bs.ReadBoolean();
            o.IsSlot = bs.ReadBoolean();
            // Two flags precede a referenced quality: this one, and the one the nested Deserialize
            // reads for itself. A set AssignToSlot is stored as true, true, then that quality's
            // fields. The whole referenced quality, with its own references, is read inline and
            // becomes a separate object.
            if(bs.ReadBoolean())
            {
                o.AssignToSlot = BinarySerializer_Quality.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.ParentQuality = BinarySerializer_Quality.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.SecondChanceQuality = BinarySerializer_Quality.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.UseEvent = BinarySerializer_Event.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.LimitedToArea = BinarySerializer_Area.Deserialize(bs);
            }
            if(bs.ReadBoolean())
            {
                o.AvailableAt = bs.ReadString();
            }
            o.Persistent = bs.ReadBoolean();
            o.Ordering = bs.ReadInt32();
            if(bs.ReadBoolean())
            {
                // A list flagged present is always created, so an empty list (flag true, count 0)
                // comes back empty rather than null.
                o.QualitiesPossessedList = new List<Priderel.Core.QAssoc.AspectQPossession>();
                int QualitiesPossessedList__Count = bs.ReadInt32();
                for(int i = 0; i < QualitiesPossessedList__Count ; ++i)
                {
                    o.QualitiesPossessedList.Add(BinarySerializer_AspectQPossession.Deserialize(bs));
                }
            }
            if(bs.ReadBoolean())
            {
                o.Enhancements = new List<Priderel.Core.QAssoc.QEnhancement>();
                int Enhancements__Count = bs.ReadInt32();
                for(int i = 0; i < Enhancements__Count ; ++i)
                {
                    o.Enhancements.Add(BinarySerializer_QEnhancement.Deserialize(bs));
                }
            }
            if(bs.ReadBoolean())
            {
                o.LevelDescriptionText = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.ChangeDescriptionText = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.LevelImageText = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.VariableDescriptionText = bs.ReadString();
            }
            if(bs.ReadBoolean())
            {
                o.Name = bs.ReadString();
            }
            // Id is the last field and has no flag, so it ends each Quality record.
            o.Id = bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.Quality o)
        {
            // Writes the presence flag that Deserialize checks first. A null quality takes one
            // byte.
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            // BinaryWriter writes each string with a length prefix, which is how ReadString knows
            // where it ends.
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
            if(o.Tag != null)
            {
                bs.Write(true);
                bs.Write(o.Tag);
            }
            else
            bs.Write(false);
            if(o.CssClasses != null)
            {
                bs.Write(true);
                bs.Write(o.CssClasses);
            }
            else
            bs.Write(false);
            BinarySerializer_Category.Serialize(bs, o.Category);
            BinarySerializer_Nature.Serialize(bs, o.Nature);
            BinarySerializer_QualityAllowedOn.Serialize(bs, o.AllowedOn);
            // Cap is a nullable int. Only its Value is written, after a true flag.
            if(o.Cap != null)
            {
                bs.Write(true);
                bs.Write(o.Cap.Value);
            }
            else
            bs.Write(false);
            bs.Write(o.UsePyramidNumbers);
            bs.Write(o.PyramidNumberIncreaseLimit);
            bs.Write(o.RelationshipCapable);
            bs.Write(o.IsSlot);
            if(o.AssignToSlot != null)
            {
                bs.Write(true);
                // A quality reached twice, for instance as both ParentQuality and AssignToSlot, is
                // written twice and read back as two distinct objects.
                BinarySerializer_Quality.Serialize(bs, o.AssignToSlot);
            }
            else
            bs.Write(false);
            if(o.ParentQuality != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.ParentQuality);
            }
            else
            bs.Write(false);
            if(o.SecondChanceQuality != null)
            {
                bs.Write(true);
                BinarySerializer_Quality.Serialize(bs, o.SecondChanceQuality);
            }
            else
            bs.Write(false);
            if(o.UseEvent != null)
            {
                bs.Write(true);
                BinarySerializer_Event.Serialize(bs, o.UseEvent);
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
            if(o.AvailableAt != null)
            {
                bs.Write(true);
                bs.Write(o.AvailableAt);
            }
            else
            bs.Write(false);
            bs.Write(o.Persistent);
            bs.Write(o.Ordering);
            if(o.QualitiesPossessedList != null)
            {
                bs.Write(true);
                // The count goes before the items so that Deserialize knows how many to read.
                bs.Write((Int32)o.QualitiesPossessedList.Count);
                foreach(var QualitiesPossessedList__Element in o.QualitiesPossessedList)
                {
                    BinarySerializer_AspectQPossession.Serialize(bs,QualitiesPossessedList__Element);
                }
            }
            else
            bs.Write(false);
            if(o.Enhancements != null)
            {
                bs.Write(true);
                bs.Write((Int32)o.Enhancements.Count);
                foreach(var Enhancements__Element in o.Enhancements)
                {
                    BinarySerializer_QEnhancement.Serialize(bs,Enhancements__Element);
                }
            }
            else
            bs.Write(false);
            if(o.LevelDescriptionText != null)
            {
                bs.Write(true);
                bs.Write(o.LevelDescriptionText);
            }
            else
            bs.Write(false);
            if(o.ChangeDescriptionText != null)
            {
                bs.Write(true);
                bs.Write(o.ChangeDescriptionText);
            }
            else
            bs.Write(false);
            if(o.LevelImageText != null)
            {
                bs.Write(true);
                bs.Write(o.LevelImageText);
            }
            else
            bs.Write(false);
            if(o.VariableDescriptionText != null)
            {
                bs.Write(true);
                bs.Write(o.VariableDescriptionText);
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
        /// Writes an Int32 count, then each quality, with no outer presence flag. Count() and the
        /// foreach both enumerate c, so c must yield the same items both times. Example: two items
        /// where the second is null give count 2, the first record, then a single false byte.
        /// </summary>
        public static void SerializeCollection(BinaryWriter bs, IEnumerable<Priderel.Core.Quality> c)
        {
            bs.Write((Int32)c.Count());
            foreach(var o in c)
            {
                BinarySerializer_Quality.Serialize(bs, o);
            }
        }

        /// <summary>
        /// Reverses SerializeCollection by reading the count, then that many records. Null records
        /// are added as null, and a zero or negative count gives an empty list because the loop
        /// never runs.
        /// </summary>
        public static List<Priderel.Core.Quality> DeserializeCollection(BinaryReader bs)
        {
            var c = new List<Priderel.Core.Quality>();
            var entityCount = bs.ReadInt32();
            for(var i =0; i < entityCount ; i++){
                c.Add(BinarySerializer_Quality.Deserialize(bs));
            }
            return c;
        }

    }
}

