/*
 * Serialize writes no bytes for a DateTime; Deserialize reads none and returns default(DateTime).
 */
using System;
using System.IO;
using BinarySerializer;


namespace BinarySerializer
{
	public class BinarySerializer_DateTime
	{
		public BinarySerializer_DateTime()
		{

		}

		public static DateTime Deserialize (BinaryReader bs)
		{
			return new DateTime ();
		}

		public static void Serialize (BinaryWriter bs, DateTime o)
		{
		}
		
	}
}
