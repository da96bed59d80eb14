/*
 * Each frame, sets the image's alpha to 0 when it has no sprite and to 255 when it has one. _image
 * must be assigned before Update runs.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Priderel.Core.Help
{
	public class HideImageHelper: MonoBehaviour
	{
		public Image _image;
		
		private void Update ()
		{
			if(_image.sprite == null)
			{
				if(_image.color.a > 0)
				{
					var color = _image.color;
					color.a = 0;
					_image.color = color;
				}
			}
			else
			{
				if(_image.color.a < 255)
				{
					var color = _image.color;
					color.a = 255;
					_image.color = color;
				}
			}
		}
	}
}
