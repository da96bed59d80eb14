/*
 * Converts a Domicile to and from a BinaryWriter/BinaryReader stream as a fixed sequence of
 * fields. A leading flag marks a null Domicile. Each string and the nested World get their own
 * presence flag, while the Int32 fields are written bare. Deserialize must read in exactly the
 * order Serialize writes, or every later field is misread. The collection methods put an Int32
 * count before the items.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using BinarySerializer;
using Priderel.Core;


namespace BinarySerializer
{
	public class BinarySerializer_Domicile
	{
		public BinarySerializer_Domicile()
		{

		}

		public static Domicile Deserialize (BinaryReader bs)
		{
			Domicile obj = new Domicile ();
			
			// False means Serialize was given null, and only this one byte is consumed.
			bool f1 = bs.ReadBoolean ();
			if (!f1){
				return null;
			}
			
			//NULL check
			bool f2 = bs.ReadBoolean ();

			//NULL check
			if (f2) {
                obj.Name = bs.ReadString();
			}
			

			//NULL check
			bool f3 = bs.ReadBoolean ();

			//NULL check
			if (f3) {
                obj.Description = bs.ReadString();
			}
			

			//NULL check
			bool f4 = bs.ReadBoolean ();

			//NULL check
			if (f4) {
                obj.ImageName = bs.ReadString();
			}
			

					//simple field
			int f5 = bs.ReadInt32 ();
			obj.MaxHandSize = f5;
			

					//simple field
			int f6 = bs.ReadInt32 ();
			obj.DefenceBonus = f6;
			

			//NULL check
			bool f7 = bs.ReadBoolean ();

			//NULL check
            if (f7)
            {
                // The World's bytes come from BinarySerializer_World and must be consumed in full
                // before Id is read.
                obj.World = BinarySerializer_World.Deserialize(bs);
            }	
		

					//simple field
			int f8 = bs.ReadInt32 ();
			obj.Id = f8;
			

			return obj;
		}

		public static void Serialize (BinaryWriter bs, Domicile o)
		{
			
			if (o == null){
				bs.Write(false);
				return;
			} else
				bs.Write(true);
			
			
			//Name [SIMPLE]
			if (o.Name!=null){
                bs.Write(true);
				bs.Write(o.Name);
			} else
				bs.Write(false);
			
			
			//Description [SIMPLE]
			if (o.Description!=null){
                bs.Write(true);
				bs.Write(o.Description);
			} else
				bs.Write(false);
			
			
			//ImageName [SIMPLE]
			if (o.ImageName!=null){
                bs.Write(true);
				bs.Write(o.ImageName);
			} else
				bs.Write(false);
			
			
			//MaxHandSize [SIMPLE]
			bs.Write (o.MaxHandSize);
			
			
			//DefenceBonus [SIMPLE]
			bs.Write (o.DefenceBonus);
			
			
			//World [MODEL]
			if (o.World != null){
				bs.Write(true);
				
				BinarySerializer_World.Serialize(bs, o.World);
			 }else
				bs.Write(false);
			
			
			//Id [SIMPLE]
			bs.Write (o.Id);
			
		}
		
		public static void SerializeCollection(BinaryWriter bs, IEnumerable<Domicile> c)
		{
			// Count() and the foreach each enumerate c, so c must yield the same items both times
			// for the written count to match the records that follow.
			var count = c.Count();
			
			bs.Write(count);
			
			foreach (var o in c)
			{
				Serialize(bs, o);
			}
		}
		
		public static List<Domicile> DeserializeCollection(BinaryReader bs)
		{
			// A count of zero or less gives an empty list, and a null item comes back as a null
			// entry.
			var count = bs.ReadInt32();
			var c = new List<Domicile>();
			
			for (int i = 0; i < count; i++)
			{
				c.Add(Deserialize(bs));
			}
			
			return c;
		}
	}
}
