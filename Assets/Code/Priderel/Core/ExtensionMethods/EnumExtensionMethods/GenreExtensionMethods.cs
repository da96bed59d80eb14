/*
 * Turns a Genre into readable text, replacing a few compound member names with spaced or
 * punctuated wording.
 */
using Priderel.Interfaces.Enums;

namespace Priderel.Core.ExtensionMethods.EnumExtensionMethods
{
   public static class GenreExtensionMethods
   {
      public static string DisplayText(this Genre genre)
      {
         switch (genre)
         {
            case Genre.NotYetSpecified:
               return "Not Yet Specified";
            case Genre.SF:
               return "Science Fiction";
            case Genre.PostApocalyptic:
               return "Post-Apocalyptic";
            case Genre.YouCantLabelMe:
               return "You Can't Label Me";
            // Any other member prints its own name. An undefined numeric value prints as its
            // number.
            default:
               return genre.ToString();
         }
      }
   }
}
