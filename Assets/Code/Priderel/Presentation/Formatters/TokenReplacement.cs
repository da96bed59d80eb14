/*
 * Substitutes character-specific tokens in text. Gender title and description tokens come from
 * DescriptiveText. Pronoun tokens take its opposite-gender forms. [Actor] and [CharacterName] take
 * the character's name. Null text yields an empty string.
 */
using Priderel.Core;

namespace Priderel.Presentation.Formatters
{
	public static class TokenReplacement
	{
		public static string ReplaceTokens(this string textToReplaceTokensIn, Character c)
		{
			if (textToReplaceTokensIn == null)
			{
				return string.Empty;
			}

			var currentGender = c.Gender;
			string genderTitle = DescriptiveText.GenderTitle(currentGender);
			string genderDescription = DescriptiveText.GenderDescription(currentGender);
			string genderDescriptionSimple = DescriptiveText.GenderDescriptionSimple(currentGender);
			// string.Replace matches exactly and is case-sensitive, so a token in other casing
			// stays as written.
			string output = textToReplaceTokensIn.Replace("[gendertitle]", genderTitle);
			output = output.Replace("[genderdescription]", genderDescription);
			output = output.Replace("[genderdescriptionsimple]", genderDescriptionSimple);
			// These tokens get the opposite-gender forms of the character's gender, not the
			// character's own.
			output = output.Replace("[he]", DescriptiveText.OppositeGenderPronoun(currentGender));
			output = output.Replace("[his]", DescriptiveText.OppositeGenderPossessive(currentGender));
			output = output.Replace("[him]", DescriptiveText.OppositeGenderObjectPronoun(currentGender));
			output = output.Replace("[Actor]", c.Name);
			output = output.Replace("[CharacterName]", c.Name);
			return output;
		}
	}
}
