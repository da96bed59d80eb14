/*
 * Keeps every camera that carries this component at a fixed aspect ratio by shrinking its viewport
 * and filling the bars with a black background camera. Cameras register themselves in a static
 * list on Awake, and SetCameras reapplies the layout to all of them.
 */
using System.Collections.Generic;
using UnityEngine;

public class AspectUtility : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances; the last Awake to run sets it.
	/// </summary>
	private static float wantedAspectRatio;
	public float _wantedAspectRatio = 1.3333333f;

	private static List<Camera> cams;
	private static Camera backgroundCam;

	void Awake ()
	{
		Camera cam = GetComponent<Camera>();

		if (cam)
		{
			if (cams == null)
			{
				cams = new List<Camera>();
			}
			cams.Add(GetComponent<Camera>());
		}
		if (!cam)
		{
			Debug.LogError("No camera available");
			return;
		}

		wantedAspectRatio = _wantedAspectRatio;
		SetCamera(cam);
	}

	public static void SetCameras()
	{
		if (cams == null)
		{
			return;
		}
		for (int i = cams.Count - 1; i >= 0; i--)
		{
			if (cams[i] == null)
			{
				cams.RemoveAt(i);
				continue;
			}
		}
		if (cams != null)
		{
			foreach (var cam in cams)
			{
				SetCamera(cam);
			}
		}
	}

	/// <summary>
	/// Ratios are compared after truncating to two decimals, so a screen of 1.3339 matches
	/// 1.3333333 and the camera gets the full screen. A wider screen is cut at the sides: at 16:9
	/// (about 1.777), the inset is 1 - 1.333 / 1.777 = 0.25, which gives x 0.125 and width 0.75. A
	/// taller screen is cut at the top and bottom in the same way.
	/// </summary>
	public static void SetCamera(Camera cam)
	{
		float screenAspect = (float)Screen.width / (float)Screen.height;
		if ((int)(screenAspect * 100f) / 100f == (int)(wantedAspectRatio * 100f) / 100f)
		{
			cam.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
			// A matching ratio needs no bars, so the background camera is removed.
			if (backgroundCam)
			{
				Destroy(backgroundCam.gameObject);
			}
			return;
		}
		else if (screenAspect > wantedAspectRatio)
		{
			float inset = 1.0f - wantedAspectRatio / screenAspect;
			cam.rect = new Rect(inset / 2.0f, 0.0f, 1.0f - inset, 1.0f);
		}
		else
		{
			float inset = 1.0f - screenAspect / wantedAspectRatio;
			cam.rect = new Rect(0.0f, inset / 2.0f, 1.0f, 1.0f - inset);
		}
		// Created once. It has the lowest depth, so it renders first; its culling mask of 0 means
		// it draws nothing and only clears the bars to black.
		if (!backgroundCam)
		{
			GameObject backObj = new GameObject("BackgroundCam", typeof(Camera));
			backgroundCam = backObj.GetComponent<Camera>();
			backgroundCam.depth = int.MinValue;
			backgroundCam.clearFlags = CameraClearFlags.SolidColor;
			backgroundCam.backgroundColor = Color.black;
			backgroundCam.cullingMask = 0;
		}
	}
}
