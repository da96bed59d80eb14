/*
 * Lists the three icon size variants: Normal, Ambient and Small.
 */
namespace Skyless.Assets.Code.Skyless.Utilities
{
	public enum IconSize
	{
		Normal,
		Ambient,
		Small
	}
}
