/*
 * Shared RGB colours for challenge indicators in green, orange and red, with alpha left at 1.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Colors
{
	public static class UIColors
	{
		public static Color ChallengeGreen = new Color(0.54f, 0.78f, 0.42f);
		public static Color ChallengeOrange = new Color(0.83f, 0.53f, 0.2f);
		public static Color ChallengeRed = new Color(0.8f, 0.23f, 0.23f);
	}
}
