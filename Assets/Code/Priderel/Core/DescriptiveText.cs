using Priderel.Interfaces.Enums;

namespace Priderel.Core
{
	/// <summary>
	/// The words that story text tokens ([gendertitle], [he], [his]...) become for a character's gender.
	/// The pronouns are those of the opposite gender: the text speaks of someone the character meets.
	/// </summary>
	public static class DescriptiveText
	{
		public static string GenderTitle(Gender? gender)
		{
			return Pick(gender, "sir", "madam", "friend");
		}

		public static string GenderDescription(Gender? gender)
		{
			return Pick(gender, "gentleman", "lady", "person of mysterious aspect");
		}

		public static string GenderDescriptionSimple(Gender? gender)
		{
			return Pick(gender, "man", "woman", "person");
		}

		public static string OppositeGenderPronoun(Gender? gender)
		{
			return Pick(gender, "she", "he", "they");
		}

		public static string OppositeGenderPossessive(Gender? gender)
		{
			return Pick(gender, "her", "his", "their");
		}

		public static string OppositeGenderObjectPronoun(Gender? gender)
		{
			return Pick(gender, "her", "him", "them");
		}

		/// <summary>
		/// Null, or any gender other than Gentleman or Lady, gets the neutral word. The parameter
		/// names say which gender receives a word, not the gender of the word:
		/// OppositeGenderPronoun(Gender.Gentleman) gives "she".
		/// </summary>
		private static string Pick(Gender? gender, string gentleman, string lady, string indistinct)
		{
			switch (gender)
			{
				case Gender.Gentleman:
					return gentleman;
				case Gender.Lady:
					return lady;
				default:
					return indistinct;
			}
		}
	}
}
