/*
 * Swaps the advert on display: SetNewAdvert sets the sprite on AdvertImage and the target on
 * UrlScript together, so the picture and link stay paired.
 */
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.Game.Handlers
{
    public class AdvertHandler : MonoBehaviour
    {
        public VisitUrlScript UrlScript;
        public Image AdvertImage;

        public void SetNewAdvert(Sprite newImage, string url)
        {
            AdvertImage.sprite = newImage;
            UrlScript.URL = url;
        }
    }
}
