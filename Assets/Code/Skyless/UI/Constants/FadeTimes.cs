/*
 * Named fade durations from slow to fast: 2, 1 and 0.5.
 */
namespace Skyless.Assets.Code.Skyless.UI.Constants
{
	public static class FadeTimes
	{
		public static float Slow = 2;
		public static float Medium = 1;
		public static float Fast = 0.5f;
	}
}
