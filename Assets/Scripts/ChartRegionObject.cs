/*
 * Shows one region on the chart: its name and description plus a fog sprite built from the player
 * region's FogBools grid. Setup builds the fog and snaps to chart view with no fade. ClearFog
 * uncovers tiles around a position and writes them back to FogBools. Switch crossfades between
 * chart and region views, and Pressed acts only when the region is available.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.UI.Controllers;
using Skyless.Assets.Code.Skyless.UI.Presenters.Chart;
using TMPro;
using UnityEngine;
using FadeTimes = Skyless.Assets.Code.Skyless.UI.Constants.FadeTimes;
using Region = Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes.Region;

public class ChartRegionObject : MonoBehaviour
{
	[SerializeField]
	public Transform ChartView;

	[SerializeField]
	public Transform RegionView;

	[SerializeField]
	public TextMeshPro Text;

	[SerializeField]
	public TextMeshPro DescText;

	[SerializeField]
	public SpriteRenderer FogSprite;

	private Region _region;
	private float _fogScale;
	private int _fogMaskSize;
	private float _overlaySize;
	private Texture2D _fogTexture;
	private float _relativeUnit;

	private ChartController _chartController;
	private bool regionView;
	private bool _available;

	public void Setup(Region playerRegion, RegionData region, float relativeUnit, ChartController chartController, bool editorMode)
	{
		_chartController = chartController;
		// Editor mode makes every region available whatever its own flag says.
		_available = editorMode || region.Available;
		Text.text = region.Name;
		DescText.text = region.Description;
		SetupFog(playerRegion, region, relativeUnit);
		Switch(false, 0);
	}

	private void SetupFog(Region playerRegion, RegionData region, float relativeUnit)
	{
		_relativeUnit = relativeUnit;
		_region = playerRegion;
		_fogMaskSize = playerRegion.FogTiles;
		// The overlay spans the region's diameter and is scaled by relativeUnit later, in
		// RedrawFog.
		_overlaySize = region.Radius * 2;
		_fogTexture = new Texture2D(_fogMaskSize, _fogMaskSize);
		
		RedrawFog();


	}

	public void RedrawFog()
	{
		var index = 0;

		// i is the texture row (y) and j the column (x), so FogBools is read row-major with cell
		// (x, y) at y * size + x, the layout ClearFog writes. Cells past the list's end are drawn
		// as fog.
		for (int i = 0; i < _fogMaskSize; i++)
		{
			for (int j = 0; j < _fogMaskSize; j++)
			{
				if ((index +1 )> _region.FogBools.Count)
				{
					_fogTexture.SetPixel(j, i, Color.white);
					continue;
				}
					
				
				_fogTexture.SetPixel(j, i, _region.FogBools[index] ? Color.white : Color.clear);
				index++;
			}
		}

		_fogTexture.Apply();
		_fogTexture.filterMode = FilterMode.Point;
		
		// With 1 pixel per unit the sprite is fogMaskSize units wide, and the scale below
		// stretches it to the overlay size. For example, Radius 10, relativeUnit 0.5 and 40 tiles
		// give an overlay of 10, a scale of 0.25 and _Turbulance 3/40 = 0.075.
		FogSprite.sprite = Sprite.Create(_fogTexture, new Rect(0, 0, _fogMaskSize, _fogMaskSize), new Vector2(0.5f, 0.5f), 1f);
		
		_overlaySize *= _relativeUnit;
		_fogScale = _overlaySize / _fogMaskSize;
		
		FogSprite.transform.localScale = new Vector3(_fogScale, _fogScale, 0);
		
		FogSprite.material.SetFloat("_Turbulance", 3f/_fogMaskSize);
	}

	public void ClearFog(Vector3 playerPos)
	{
		playerPos = playerPos * _relativeUnit - transform.localPosition; //Get relative position from fog object center

		var relativePosition = (Vector2) (playerPos * (1f/_fogScale)); //Find relative position from corner of fog mask

		relativePosition += new Vector2(_fogMaskSize /2, _fogMaskSize /2); //Adjust back from center

		// Clears the tile under the position and its eight neighbours, skipping any off the mask.
		// For example, scale 0.25, 40 tiles and offset (1, -0.5) give tile (24, 18), which clears
		// x 23–25 and y 17–19.
		for (int i = -1; i < 2; ++i)
		{
			for (int j = -1; j < 2; ++j)
			{
				var xPos = (int) relativePosition.x + i;
				var yPos = (int) relativePosition.y + j;

				if (xPos < 0 || xPos >= _fogMaskSize || yPos < 0 || yPos >= _fogMaskSize)
					continue;
				
				_fogTexture.SetPixel(xPos, yPos, Color.clear);
				
				_region.FogBools[yPos * _fogMaskSize + xPos] = false; //For Saving Fog
			}
		}
		
		_fogTexture.Apply();
	}

	public void Switch(bool region, float fadeTimer) //true for region specific view
	{
		regionView = region;
		// Region view fades chart content to 0 and region content to 1; chart view does the
		// reverse.
		float alpha = region ? 0 : 1;

		List<Renderer> away = ChartView.GetComponentsInChildren<Renderer>().ToList();
		// The renderer named Fog is split off so FadeRenderers can fade it in its own step.
		Renderer fogRenderer = away.FirstOrDefault(x => x.gameObject.name == "Fog");
		away.Remove(fogRenderer);
		

		StartCoroutine(FadeRenderers(alpha, fadeTimer, fogRenderer, away));
	}

	private IEnumerator FadeRenderers(float alpha, float fadeTimer, Renderer fogRenderer, List<Renderer> otherRenderers)
	{
		// When fading in, the fog fades first and the other renderers wait until its alpha is
		// within 0.1 of the target. When fading out the order flips, so the fog fades last.
		if (alpha > 0 && fogRenderer.material.HasProperty("_Color"))
		{
			// SetUpdate(true) runs the tweens on unscaled time, so fades keep going while
			// Time.timeScale is 0.
			fogRenderer.material.DOFade(alpha, fadeTimer).SetUpdate(true);
			while (Math.Abs(fogRenderer.material.color.a - alpha) > 0.1) yield return null;
		}
		
				
		foreach (var renderer in otherRenderers)
		{
			if (renderer.material.HasProperty("_Color"))
			{
				renderer.material.DOFade(alpha, fadeTimer).SetUpdate(true);
			}
		}
		
		if (alpha <= 0)
		{
			while (otherRenderers.Where(y => y.material.HasProperty("_Color"))
				       .Any(x => Math.Abs(x.material.color.a - alpha) > 0.1))
				yield return null;

			if (fogRenderer.material.HasProperty("_Color"))
			{
				fogRenderer.material.DOFade(alpha, fadeTimer).SetUpdate(true);
			}
		}
		
		
		foreach (var descs in ChartView.GetComponentsInChildren<TextMeshPro>())
		{
			descs.DOFade(alpha, fadeTimer).SetUpdate(true);
		}

		alpha = 1 - alpha;
		Text.DOFade(alpha,fadeTimer).SetUpdate(true);
		DescText.DOFade(alpha, fadeTimer).SetUpdate(true);

		foreach (var desc in RegionView.GetComponentsInChildren<Renderer>())
		{
			if (desc.material.HasProperty("_Color"))
			{
				desc.material.DOFade(alpha, fadeTimer).SetUpdate(true);;
			}
		}
	}

	public void Pressed()
	{
		if (!_available)
		{
			return;
		}

		// A press zooms the controller to this object's world position only while region view is
		// showing.
		if (regionView)
		{
			_chartController.ZoomTo(transform.position);
		}
	}
}
