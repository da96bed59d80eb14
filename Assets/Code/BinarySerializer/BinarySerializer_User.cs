/*
 * Writes and reads a User in a fixed field order. That order is: presence flag, flagged email,
 * CreatedAt, flagged LastActiveAt, privilege level, flagged Twitter and Facebook ids, flagged
 * possession list, flagged Name, then Id. Dates and the privilege level go through their own
 * serializer classes, and each list item goes through BinarySerializer_BaseQPossession. Both
 * methods must keep this order in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_User
    {
        public static Priderel.Core.User Deserialize(BinaryReader bs)
        {
            Priderel.Core.User o = new Priderel.Core.User();
            if(!bs.ReadBoolean()) return null;
            if(bs.ReadBoolean())
            {
                o.EmailAddress = bs.ReadString();
            }
            // CreatedAt is always written, so it has no flag. LastActiveAt is nullable, and only
            // its Value is passed to the date serializer after a true flag.
            o.CreatedAt = BinarySerializer_DateTime.Deserialize(bs);
            if(bs.ReadBoolean())
            {
                o.LastActiveAt = BinarySerializer_DateTime.Deserialize(bs);
            }
            o.DefaultPrivilegeLevel = BinarySerializer_PrivilegeLevel.Deserialize(bs);
            if(bs.ReadBoolean())
            {
                // The external ids are 64-bit values, taking eight bytes each when present.
                o.TwitterId = bs.ReadInt64();
            }
            if(bs.ReadBoolean())
            {
                o.FacebookId = bs.ReadInt64();
            }
            if(bs.ReadBoolean())
            {
                // Items are read through the base possession serializer, so the list holds
                // BaseQPossession entries. An empty list comes back empty rather than null.
                o.QualitiesPossessedList = new List<Priderel.Core.QAssoc.BaseClasses.BaseQPossession>();
                int QualitiesPossessedList__Count = bs.ReadInt32();
                for(int i = 0; i < QualitiesPossessedList__Count ; ++i)
                {
                    o.QualitiesPossessedList.Add(BinarySerializer_BaseQPossession.Deserialize(bs));
                }
            }
            if(bs.ReadBoolean())
            {
                o.Name = bs.ReadString();
            }
            // Id is read last and has no flag, mirroring the end of Serialize.
            o.Id = bs.ReadInt32();
            return o;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Core.User o)
        {
            if(o == null) { bs.Write(false); return; } else { bs.Write(true); }
            if(o.EmailAddress != null)
            {
                bs.Write(true);
                bs.Write(o.EmailAddress);
            }
            else
            bs.Write(false);
            BinarySerializer_DateTime.Serialize(bs, o.CreatedAt);
            if(o.LastActiveAt != null)
            {
                bs.Write(true);
                BinarySerializer_DateTime.Serialize(bs, o.LastActiveAt.Value);
            }
            else
            bs.Write(false);
            BinarySerializer_PrivilegeLevel.Serialize(bs, o.DefaultPrivilegeLevel);
            if(o.TwitterId != null)
            {
                bs.Write(true);
                bs.Write(o.TwitterId.Value);
            }
            else
            bs.Write(false);
            if(o.FacebookId != null)
            {
                bs.Write(true);
                bs.Write(o.FacebookId.Value);
            }
            else
            bs.Write(false);
            if(o.QualitiesPossessedList != null)
            {
                bs.Write(true);
                bs.Write((Int32)o.QualitiesPossessedList.Count);
                foreach(var QualitiesPossessedList__Element in o.QualitiesPossessedList)
                {
                    BinarySerializer_BaseQPossession.Serialize(bs,QualitiesPossessedList__Element);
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

