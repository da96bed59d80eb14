/*
 * Pairs a scene sprite renderer with the sprites offered for it.
 */
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.AvatarGeneration
{
	[System.Serializable]
	public class AvatarPieceData
	{
		public SpriteRenderer Sprite;
		public Sprite[] Options;
	}
}
