/*
 * Saves avatar images as PNG files in the persistent data folder. SavePng renders a square shot
 * from a dedicated camera, and pressing Space takes a full-screen capture.
 */
using System.IO;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.UI.AvatarGeneration
{
	public class AvatarPngSaver:MonoBehaviour
	{
		public Camera AvatarCamera;
		public int Size = 600;



		/// <summary>
		/// Renders the camera once into a Size by Size texture (600 by 600 by default). It copies
		/// those pixels into a readable texture while that texture is the active render target,
		/// then writes avatar.png and passes a window.open call to the hosting page.
		/// </summary>
		public void SavePng()
		{
			AvatarCamera.aspect = 1f;
			RenderTexture grab = new RenderTexture(Size, Size, 24);

			AvatarCamera.targetTexture = grab;
			AvatarCamera.Render();

			RenderTexture.active = grab;
			Texture2D renderedTexture = new Texture2D(Size, Size, TextureFormat.RGB24, false);
			renderedTexture.ReadPixels(new Rect(0, 0, Size, Size), 0, 0);
			RenderTexture.active = null;
        
			byte[] bytes;
			bytes = renderedTexture.EncodeToPNG();
        
			File.WriteAllBytes(OurTempSquareImageLocation(), bytes);
			Application.ExternalEval("window.open(" + "file:///" + Application.persistentDataPath + ");");
		}

		/// <summary>
		/// Reads the current screen into a texture, encodes it, frees the texture, and writes the
		/// result to the same avatar.png path that SavePng uses.
		/// </summary>
		void MakeScreenie()
		{
			var x = Screen.width;
			var y = Screen.height;
			var texture = new Texture2D(x, y, TextureFormat.RGB24, false);
			texture.ReadPixels(new Rect(0, 0, x, y), 0, 0);
			texture.Apply();

			var bytes = texture.EncodeToPNG();
			Object.Destroy(texture);

			File.WriteAllBytes(OurTempSquareImageLocation(), bytes);
		}

		void LateUpdate()
		{
			if (Input.GetKeyDown(KeyCode.Space))
			{
				ScreenCapture.CaptureScreenshot(Application.persistentDataPath + "/screenshot.png");
			}
		}

		string OurTempSquareImageLocation() {
			var screenshotpath = Application.persistentDataPath + "/avatar.png";
			return screenshotpath;
		}
	}
}
