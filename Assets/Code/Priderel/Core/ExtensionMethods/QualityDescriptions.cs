/*
 * Plain data holders pairing a description text with the position it starts at. The subclasses add
 * no state and differ only by type, plus one separator constant.
 */
namespace Priderel.Core.ExtensionMethods
{
   public class QualityDescription
   {
      /// <summary>
      /// These separator characters are declared for description strings. Nothing here splits on
      /// them.
      /// </summary>
      public const char INNER_LEVEL_DESCRIPTION_SEPARATOR = '|';
      public const char OUTER_LEVEL_DESCRIPTION_SEPARATOR = '~';

      public int DescriptionStartsAt { get; set; }
      public string Description { get; set; }
   }

   public class QualityLevelDescription : QualityDescription
   {
   }

   public class QualityChangeDescription : QualityDescription
   {

   }

   public class QualityLevelImage : QualityDescription
   {
   }

    public class QualityVariableDescription : QualityDescription
    {
        public const char VARIABLE_SEPARATOR = '^';
    }
}
