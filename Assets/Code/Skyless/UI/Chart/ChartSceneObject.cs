/*
 * Turns a scene's chart texture into a sprite pivoted at its top-centre and shows it; with no
 * texture the renderer keeps its current sprite.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.Chart
{
	public class ChartSceneObject : MonoBehaviour
	{
		[SerializeField]
		public SpriteRenderer Image;
		
		public void Init(SceneData scene)
		{
			if (scene.ChartImage != null)
			{
				Image.sprite = Sprite.Create(scene.ChartImage, new Rect(0, 0, scene.ChartImage.width, scene.ChartImage.height), new Vector2(0.5f, 1f));
			}
		}
	}
}
