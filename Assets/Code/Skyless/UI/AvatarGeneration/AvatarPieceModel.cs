/*
 * One clickable variant in the avatar grid. Its button copies the image it shows onto a target
 * sprite renderer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.AvatarGeneration
{
	public class AvatarPieceModel:MonoBehaviour
	{
		public Button Button;
		public Image Sprite;

		/// <summary>
		/// The image's sprite is read when the button is clicked, not here. Each call adds another
		/// listener.
		/// </summary>
		public void SetupButton(SpriteRenderer targetSprite)
		{
			Button.onClick.AddListener(() =>
			                           {
				                           targetSprite.sprite = Sprite.sprite;
			                           });
		}
	}
}
