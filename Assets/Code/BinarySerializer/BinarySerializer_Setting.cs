/*
 * Converts a Setting to and from a binary stream, writing its fields in one fixed order that
 * Deserialize reads back. The nullable members (World, OwnerName, StartingArea, StartingDomicile,
 * Exchange, Description and Name) each get a presence flag. Personae gets a flag, an Int32 count
 * and one Persona record per item. ItemsUsableHere and the integers are written bare. Persona
 * records can themselves hold a Setting, so the Persona and Setting serializers call each other,
 * and the recursion ends only where a reference is null.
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
	public class BinarySerializer_Setting
	{
		public BinarySerializer_Setting()
		{

		}

		public static Setting Deserialize (BinaryReader bs)
		{
			Setting obj = new Setting ();
			
			// A false leading flag stands for a null Setting and ends the read after one byte.
			bool f1 = bs.ReadBoolean ();
			if (!f1){
				return null;
			}
			
			bool f2 = bs.ReadBoolean ();

			//NULL check
            if (f2)
            {
                obj.World = BinarySerializer_World.Deserialize(bs);
            }	

			//NULL check
			bool f3 = bs.ReadBoolean ();

			//NULL check
            if (f3)
            {
                obj.OwnerName = bs.ReadString();
            }	

			//NULL check
			bool f4 = bs.ReadBoolean ();

			//NULL check
			if (f4) {
				// Every record read here builds fresh objects, so an object shared by several
				// personae when written, such as one Setting, comes back as separate copies.
				obj.Personae = new List<Persona>();
				int f5 = bs.ReadInt32 ();
				for (int i = 0; i < f5; i++) {
					obj.Personae.Add(BinarySerializer_Persona.Deserialize(bs));
				}

			}
				

			//NULL check
			bool f6 = bs.ReadBoolean ();

			//NULL check
            if (f6)
            {
                obj.StartingArea = BinarySerializer_Area.Deserialize(bs);
            }	

			//NULL check
			bool f7 = bs.ReadBoolean ();

			//NULL check
            if (f7)
            {
                obj.StartingDomicile = BinarySerializer_Domicile.Deserialize(bs);
            }	
		

					//simple field
			bool f8 = bs.ReadBoolean ();
			// A bool takes exactly one byte and has no presence flag, since it can't be null.
			obj.ItemsUsableHere = f8;
			

			//NULL check
			bool f9 = bs.ReadBoolean ();

			//NULL check
            if (f9)
            {
                obj.Exchange = BinarySerializer_Exchange.Deserialize(bs);
            }	

		

					//simple field
			int f10 = bs.ReadInt32 ();
			// The four Int32 fields follow one another with no flags, 16 bytes in all; for
			// example, a TurnLengthSeconds of 30 is stored as the little-endian bytes 1E 00 00 00.
			obj.TurnLengthSeconds = f10;
			

					//simple field
			int f11 = bs.ReadInt32 ();
			obj.MaxActionsAllowed = f11;
			

					//simple field
			int f12 = bs.ReadInt32 ();
			obj.MaxCardsAllowed = f12;
			

					//simple field
			int f13 = bs.ReadInt32 ();
			obj.ActionsInPeriodBeforeExhaustion = f13;
			

			//NULL check
			bool f14 = bs.ReadBoolean ();

			//NULL check
			if (f14) {
                obj.Description = bs.ReadString();
			}
			

			//NULL check
			bool f15 = bs.ReadBoolean ();

			//NULL check
			if (f15) {
                obj.Name = bs.ReadString();
			}
			

					//simple field
			int f16 = bs.ReadInt32 ();
			obj.Id = f16;
			

			return obj;
		}

		public static void Serialize (BinaryWriter bs, Setting o)
		{
			
			if (o == null){
				bs.Write(false);
				return;
			} else
				bs.Write(true);
			
			
			//World [MODEL]
			if (o.World != null){
				bs.Write(true);
				
				BinarySerializer_World.Serialize(bs, o.World);
			 }else
				bs.Write(false);
			
			
			//OwnerName [SIMPLE]
			if (o.OwnerName != null){
				bs.Write(true);
				bs.Write(o.OwnerName);
			} else
				bs.Write(false);
			
			
			//Personae [LIST]
			if (o.Personae!=null){
				bs.Write(true);
				
				// The count goes out before the items so Deserialize knows how many Persona
				// records to read.
				bs.Write(o.Personae.Count());
				foreach (var item in o.Personae) {
					
					// A null item writes a single false byte and reads back as a null list entry.
					BinarySerializer_Persona.Serialize(bs, item);
					
				}
				 }else
				bs.Write(false);
			
			
			//StartingArea [MODEL]
			if (o.StartingArea != null){
				bs.Write(true);
				
				BinarySerializer_Area.Serialize(bs, o.StartingArea);
			 }else
				bs.Write(false);
			
			
			//StartingDomicile [MODEL]
			if (o.StartingDomicile != null){
				bs.Write(true);
				
				BinarySerializer_Domicile.Serialize(bs, o.StartingDomicile);
			 }else
				bs.Write(false);
			
			
			//ItemsUsableHere [SIMPLE]
			bs.Write (o.ItemsUsableHere);
			
			
			//Exchange [MODEL]
			if (o.Exchange != null){
				bs.Write(true);
				
				BinarySerializer_Exchange.Serialize(bs, o.Exchange);
			 }else
				bs.Write(false);
			
			
			//TurnLengthSeconds [SIMPLE]
			bs.Write (o.TurnLengthSeconds);
			
			
			//MaxActionsAllowed [SIMPLE]
			bs.Write (o.MaxActionsAllowed);
			
			
			//MaxCardsAllowed [SIMPLE]
			bs.Write (o.MaxCardsAllowed);
			
			
			//ActionsInPeriodBeforeExhaustion [SIMPLE]
			bs.Write (o.ActionsInPeriodBeforeExhaustion);
			
			
			//Description [SIMPLE]
			if (o.Description!=null){
                bs.Write(true);
				bs.Write(o.Description);
			} else
				bs.Write(false);
			
			
			//Name [SIMPLE]
			if (o.Name!=null){
                bs.Write(true);
				bs.Write(o.Name);
			} else
				bs.Write(false);
			
			
			//Id [SIMPLE]
			bs.Write (o.Id);
			
		}
		
		/// <summary>
		/// Writes an Int32 count, then each Setting with its own null flag; c is enumerated twice,
		/// once by Count() and once by foreach.
		/// </summary>
		public static void SerializeCollection(BinaryWriter bs, IEnumerable<Setting> c)
		{
			var count = c.Count();
			
			bs.Write(count);
			
			foreach (var o in c)
			{
				Serialize(bs, o);
			}
		}
		
		public static List<Setting> DeserializeCollection(BinaryReader bs)
		{
			var count = bs.ReadInt32();
			var c = new List<Setting>();
			
			for (int i = 0; i < count; i++)
			{
				c.Add(Deserialize(bs));
			}
			
			return c;
		}
	}
}
