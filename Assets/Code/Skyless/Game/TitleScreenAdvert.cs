/*
 * A data holder for a title-screen advert: an image string and a link string.
 */
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.Game
{
    public class TitleScreenAdvert
    {
        public string Image { get; set; }
        public string Url { get; set; }
    }
}
