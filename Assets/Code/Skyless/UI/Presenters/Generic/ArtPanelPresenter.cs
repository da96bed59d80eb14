/*
 * Displays a background and an optional foreground sprite in a panel scaled to its parent's
 * height. Changes are animated with short colour fades, run as coroutines through
 * Observable.FromCoroutine. A private flag records whether the foreground is shown; it chooses
 * between crossfading and fading in a new foreground, and decides whether a background-only change
 * fades the foreground out. The flag changes only when a fade finishes, so calls made mid-fade
 * still see the old value.
 */
using System.Collections;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.Generic
{
    public class ArtPanelPresenter : PanelPresenter, IArtPanelPresenter
    {
        public Image Background;
        public Image Foreground;
        private bool _forgroundVisible;
        private bool _panelResized;

        public override string PrefabPath => "Prefabs/UI/Views/Generic/ArtPanel";
        
        /// <summary>
        /// The foreground starts transparent and marked hidden, and the panel is scaled once here.
        /// Scaling needs a parent that has a RectTransform.
        /// </summary>
        private void Awake()
        {
            _forgroundVisible = false;
            Foreground.color = Color.clear;
            ResizeArtPanel();
        }
        
        /// <summary>
        /// The background sprite is swapped at once, without a fade, and a visible foreground is
        /// faded out.
        /// </summary>
        public void SetBackground(Sprite background)
        {
            Background.sprite = background;
            if (_forgroundVisible)
            {
                Observable.FromCoroutine(FadeOutForeground).Subscribe();
            }
        }
        
        public void SetImages(Sprite background, Sprite foreground)
        {
            if (Background.sprite != background)
            {
                Observable.FromCoroutine(() => CrossfadeBackground(background)).Subscribe();
            }

            // The foreground is activated before any fade so that it renders. Nothing in this
            // class deactivates it.
            Foreground.gameObject.SetActive(true);
            // A fade runs if the sprite differs or the foreground is hidden. A visible foreground
            // is crossfaded; a hidden one fades in from clear.
            if (Foreground.sprite != foreground || !_forgroundVisible)
            {
                if (_forgroundVisible)
                {
                    Observable.FromCoroutine(() => CrossfadeForeground(foreground)).Subscribe();
                }
                else
                {
                    Observable.FromCoroutine(() => FadeInForeground(foreground)).Subscribe();
                }
            }
        }

        private void ResizeArtPanel()
        {
            var heightOfParent = Trans.parent.GetComponent<RectTransform>().rect.height;
            var heightOfTarget = Trans.rect.height;
            // Computes a uniform scale that makes the panel as tall as its parent; for example, a
            // 1080-high parent and a 540-high panel give a scale of 2.
            var scale = heightOfParent / heightOfTarget;
            Trans.localScale = new Vector3(scale, scale, 1);
            _panelResized = true;
        }

        /// <summary>
        /// Grows the foreground rect left and up by the amount the artwork's height exceeds
        /// ImageHelper.DefaultIconSize. For a sprite 40 units taller, offsetMin.x becomes -40 and
        /// offsetMax.y becomes 40. A shorter sprite gives a negative excess and shrinks the rect
        /// instead.
        /// </summary>
        private void ResizeInnerPanel(Sprite targetArtwork)
        {
            var height = targetArtwork.rect.height;
            var sizeThreshold = height - ImageHelper.DefaultIconSize;
            var offsetValue = -(sizeThreshold);
            Foreground.rectTransform.offsetMin = new Vector2(offsetValue, 0);
            Foreground.rectTransform.offsetMax = new Vector2(0, sizeThreshold);
        }

        /// <summary>
        /// Darkens to black over 0.25 of accumulated time, swaps the sprite at full black, then
        /// brightens back to white. Each frame adds Time.fixedDeltaTime rather than that frame's
        /// own delta, so the real duration depends on frame rate.
        /// </summary>
        private IEnumerator CrossfadeBackground(Sprite newSprite)
        {
            var count = 0f;
            var fadeTime = 0.25f;
            while (count < fadeTime)
            {
                // Stops if the Image was destroyed while the fade was running.
                if (Background == null)
                {
                    yield break;
                }
                count += Time.fixedDeltaTime;
                Background.color = Color.Lerp(Color.white, Color.black, count / fadeTime);
                yield return null;
            }

            Background.sprite = newSprite;
            count = 0f;
            while (count < fadeTime)
            {
                if (Background == null)
                {
                    yield break;
                }
                count += Time.fixedDeltaTime;
                Background.color = Color.Lerp(Color.black, Color.white, count / fadeTime);
                yield return null;
            }
        }
        
        /// <summary>
        /// Fades to clear, then swaps the sprite and resizes the inner rect while it is invisible.
        /// It then fades back in and marks the foreground visible.
        /// </summary>
        private IEnumerator CrossfadeForeground(Sprite newSprite)
        {
            var count = 0f;
            var fadeTime = 0.25f;
            while (count < fadeTime)
            {
                if (Foreground == null)
                {
                    yield break;
                }
                count += Time.fixedDeltaTime;
                Foreground.color = Color.Lerp(Color.white, Color.clear, count / fadeTime);
                yield return null;
            }

            Foreground.sprite = newSprite;
            ResizeInnerPanel(newSprite);
            count = 0f;
            while (count < fadeTime)
            {
                if (Foreground == null)
                {
                    yield break;
                }
                count += Time.fixedDeltaTime;
                Foreground.color = Color.Lerp(Color.clear, Color.white, count / fadeTime);
                yield return null;
            }

            _forgroundVisible = true;
        }
        
        private IEnumerator FadeInForeground(Sprite newSprite)
        {
            var count = 0f;
            var fadeTime = 0.25f;
            
            Foreground.sprite = newSprite;
            ResizeInnerPanel(newSprite);
            
            while (count < fadeTime)
            {
                if (Foreground == null)
                {
                    yield break;
                }
                count += Time.fixedDeltaTime;
                Foreground.color = Color.Lerp(Color.clear, Color.white, count / fadeTime);
                yield return null;
            }
            
            _forgroundVisible = true;
        }
        
        private IEnumerator FadeOutForeground()
        {
            var count = 0f;
            var fadeTime = 0.25f;
            while (count < fadeTime)
            {
                if (Foreground == null)
                {
                    yield break;
                }
                count += Time.fixedDeltaTime;
                Foreground.color = Color.Lerp(Color.white, Color.clear, count / fadeTime);
                yield return null;
            }
            
            _forgroundVisible = false;
        }

        public override bool HasSecondary => false;
    }
}
