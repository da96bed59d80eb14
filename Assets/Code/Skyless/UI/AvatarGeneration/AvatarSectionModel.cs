using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.AvatarGeneration
{
	/// <summary>
	/// Pairs one piece view with the sprites offered for its section.
	/// </summary>
	public class AvatarSectionModel:MonoBehaviour
	{
		public AvatarPieceModel View;
		public Sprite[] Sprites;
	}
}
