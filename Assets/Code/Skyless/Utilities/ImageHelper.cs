/*
 * Loads sprites from Resources folders by name. Icon lookups in the small or ambient folder fall
 * back to the normal icon folder when the sprite is missing there, since Resources.Load returns
 * null for a missing asset.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Utilities
{
	public static class ImageHelper
	{
		public const float DefaultIconSize = 130f;
		public const float EventPreviewIconSize = 78f;

		private const string IconFolder = "Icons/";
		private const string SmallIconFolder = "Icons/Small/";
		private const string AmbientFolder = "Ambient/";
		private const string CharacterCreationFolder = "CharacterCreation/";
		private const string DeathFolder = "Death/";
		private const string Blank = "blank";

		public static Sprite GetIcon(this string image, IconSize size = IconSize.Normal)
		{
			if (string.IsNullOrEmpty(image))
			{
				// No art named: a blank placeholder, as for art that isn't shipped
				image = Blank;
			}
			switch (size)
			{
				case IconSize.Small:
					// For "lamp", tries "Icons/Small/lamp" first and then "Icons/lamp".
					return Load(SmallIconFolder + image) ?? Load(IconFolder + image);
				case IconSize.Ambient:
					return Load(AmbientFolder + image) ?? Load(IconFolder + image);
				default:
					return Load(IconFolder + image);
			}
		}

		public static Sprite GetCharacterCreationIcon(string image)
		{
			// Unlike GetIcon, an empty name is not replaced by the blank image here.
			return Load(CharacterCreationFolder + image);
		}

		public static Sprite GetDeathIcon(string image)
		{
			return Load(DeathFolder + image);
		}

		private static Sprite Load(string path)
		{
			return Resources.Load<Sprite>(path);
		}
	}
}
