/*
 * Stores a Genre as its four-byte integer value and reads it back with an unchecked cast, so an
 * unknown number yields an undefined Genre rather than an error.
 */
using System.IO;

namespace BinarySerializer
{
    public class BinarySerializer_Genre
    {
        public static Priderel.Interfaces.Enums.Genre Deserialize(BinaryReader bs)
        {
            Priderel.Interfaces.Enums.Genre ret = Priderel.Interfaces.Enums.Genre.NotYetSpecified;
            ret = (Priderel.Interfaces.Enums.Genre)bs.ReadInt32();
            return ret;
        }

        public static void Serialize(BinaryWriter bs, Priderel.Interfaces.Enums.Genre o)
        {
            bs.Write((int)o);
        }
    }

}
