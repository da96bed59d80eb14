
/*
 * Holds constants for avatar images: a default resource path, the avatar file name, the storage
 * root folder and a 300 by 300 image size.
 */
namespace Skyless.Assets.Code.Skyless.Utilities
{
	public static class AvatarHelper
	{
		public const string DEFAULT_AVATAR = "PriderelIcons/avatar_default2";
		public const string AVATAR_NAME = "avatar.png";
		public const string STORAGE_ROOT = "characterrepository";

		public const int IMAGE_WIDTH = 300;
		public const int IMAGE_HEIGHT = 300;
	}
}
