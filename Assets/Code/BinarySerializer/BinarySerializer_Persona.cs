/*
 * Converts a Persona to and from a binary stream, field by field, in one fixed order shared by
 * Serialize and Deserialize. Strings and the nested Setting carry a presence flag. The two quality
 * lists carry a flag, then an Int32 count, then each item through its own serializer.
 * DateTimeCreated goes through BinarySerializer_DateTime, which takes no bytes. The collection
 * methods add a leading count.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using BinarySerializer;
using Priderel.Core;
using Priderel.Core.QAssoc;


namespace BinarySerializer
{
	public class BinarySerializer_Persona
	{
		public BinarySerializer_Persona()
		{

		}

		public static Persona Deserialize (BinaryReader bs)
		{
			Persona obj = new Persona ();
			
			bool f1 = bs.ReadBoolean ();
			if (!f1){
				return null;
			}
			
			//NULL check
			bool f2 = bs.ReadBoolean ();

			//NULL check
			if (f2) {
				// A true flag with count 0 gives an empty list, which is not the same as the null
				// left by a false flag; for example, two effects are read as true, 2, then two
				// effect records.
				obj.QualitiesAffected = new List<PersonaQEffect>();
				int f3 = bs.ReadInt32 ();
				for (int i = 0; i < f3; i++) {
					obj.QualitiesAffected.Add(BinarySerializer_PersonaQEffect.Deserialize(bs));
				}

			}
				

			//NULL check
			bool f4 = bs.ReadBoolean ();

			//NULL check
			if (f4) {
				obj.QualitiesRequired = new List<PersonaQRequirement>();
				int f5 = bs.ReadInt32 ();
				for (int i = 0; i < f5; i++) {
					obj.QualitiesRequired.Add(BinarySerializer_PersonaQRequirement.Deserialize(bs));
				}

			}
				

			//NULL check
			bool f6 = bs.ReadBoolean ();

			//NULL check
			if (f6) {
                obj.Description = bs.ReadString();
			}
			

			//NULL check
			bool f7 = bs.ReadBoolean ();

			//NULL check
			if (f7) {
                obj.OwnerName = bs.ReadString();
			}
			

			//NULL check
			bool f8 = bs.ReadBoolean ();

			//NULL check
            if (f8)
            {
                obj.Setting = BinarySerializer_Setting.Deserialize(bs);
            }	

		

			// No flag comes before this slot and it reads nothing, so DateTimeCreated comes back
			// as default(DateTime) whatever value was written.
			obj.DateTimeCreated = BinarySerializer_DateTime.Deserialize (bs);
		

			//NULL check
			bool f9 = bs.ReadBoolean ();

			//NULL check
			if (f9) {
                obj.Name = bs.ReadString();
			}
			

					//simple field
			int f10 = bs.ReadInt32 ();
			obj.Id = f10;
			

			return obj;
		}

		/// <summary>
		/// Each step must mirror Deserialize: a flag before every nullable field, and the Count
		/// before the list items.
		/// </summary>
		public static void Serialize (BinaryWriter bs, Persona o)
		{
			
			if (o == null){
				bs.Write(false);
				return;
			} else
				bs.Write(true);
			
			
			//QualitiesAffected [LIST]
			if (o.QualitiesAffected!=null){
				bs.Write(true);
				
				bs.Write(o.QualitiesAffected.Count());
				foreach (var item in o.QualitiesAffected) {
					
					BinarySerializer_PersonaQEffect.Serialize(bs, item);
					
				}
				 }else
				bs.Write(false);
			
			
			//QualitiesRequired [LIST]
			if (o.QualitiesRequired!=null){
				bs.Write(true);
				
				bs.Write(o.QualitiesRequired.Count());
				foreach (var item in o.QualitiesRequired) {
					
					BinarySerializer_PersonaQRequirement.Serialize(bs, item);
					
				}
				 }else
				bs.Write(false);
			
			
			//Description [SIMPLE]
			if (o.Description!=null){
                bs.Write(true);
				bs.Write(o.Description);
			} else
				bs.Write(false);
			
			
			//OwnerName [SIMPLE]
			if (o.OwnerName != null){
				bs.Write(true);
				bs.Write(o.OwnerName);
			} else
				bs.Write(false);
			
			
			//Setting [MODEL]
			if (o.Setting != null){
				bs.Write(true);
				
				BinarySerializer_Setting.Serialize(bs, o.Setting);
			 }else
				bs.Write(false);
			
			
			//DateTimeCreated [SIMPLE]
			BinarySerializer_DateTime.Serialize (bs, o.DateTimeCreated);
			
			
			//Name [SIMPLE]
			if (o.Name!=null){
                // Name follows the Setting's bytes directly, because the DateTimeCreated slot
                // writes nothing.
                bs.Write(true);
				bs.Write(o.Name);
			} else
				bs.Write(false);
			
			
			//Id [SIMPLE]
			bs.Write (o.Id);
			
		}
		
		public static void SerializeCollection(BinaryWriter bs, IEnumerable<Persona> c)
		{
			var count = c.Count();
			
			bs.Write(count);
			
			foreach (var o in c)
			{
				Serialize(bs, o);
			}
		}
		
		/// <summary>
		/// Each element consumes its own null flag, so null items written by SerializeCollection
		/// come back as null entries.
		/// </summary>
		public static List<Persona> DeserializeCollection(BinaryReader bs)
		{
			var count = bs.ReadInt32();
			var c = new List<Persona>();
			
			for (int i = 0; i < count; i++)
			{
				c.Add(Deserialize(bs));
			}
			
			return c;
		}
	}
}
