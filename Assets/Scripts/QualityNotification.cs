/*
 * Shows a floating gain or loss notice: an icon, a frame and a signed amount fade in, hold and
 * fade out while the first child rises, and then the object destroys itself. Setup drives all of
 * this with DOTween sequences that share the same start delay, and Update keeps the notice upright
 * every frame.
 */
using DG.Tweening;
using Priderel.Core;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Utilities;
using UnityEngine;

public class QualityNotification : MonoBehaviour
{

    public SpriteRenderer SpriteRenderer;
    public TextMesh TextMesh;

    public SpriteRenderer FrameRenderer;
    public Sprite SquareSprite;

    public float ShowTime = 0.3f;
    public float FadeTime = 0.2f;
    public float TotalTime = 1.0f;
    public float Interval = 1f;


    public void Setup(Quality quality, int ammount, int delay)
    {
        // Goods that are things get a square frame and an unmasked icon.
        if (quality.Nature == Nature.Thing && quality.Category == Category.Goods)
        {
            FrameRenderer.sprite = SquareSprite;
            SpriteRenderer.maskInteraction = SpriteMaskInteraction.None;
        }

        SpriteRenderer.sprite = ImageHelper.GetIcon(quality.Image, IconSize.Small);

        // Alpha starts at 0 so the first tween fades everything in.
        SpriteRenderer.color = FrameRenderer.color = TextMesh.color = new Color(255, 255, 255, 0);
        TextMesh.text = ammount.ToString();

        // Positive amounts get a plus sign; negative amounts already carry a minus and zero shows
        // as 0.
        if (ammount > 0)
        {
            TextMesh.text = "+" + TextMesh.text;
        }

        var textSeq = DOTween.Sequence();
        var iconeSeq = DOTween.Sequence();
        var frameSeq = DOTween.Sequence();

        textSeq.AppendInterval(delay * Interval);
        iconeSeq.AppendInterval(delay * Interval);
        frameSeq.AppendInterval(delay * Interval);

        textSeq.Append(DOTween.ToAlpha(() => TextMesh.color, x => TextMesh.color = x, 1f, ShowTime));
        iconeSeq.Append(DOTween.ToAlpha(() => SpriteRenderer.color, x => SpriteRenderer.color = x, 1f, ShowTime));
        frameSeq.Append(DOTween.ToAlpha(() => FrameRenderer.color, x => FrameRenderer.color = x, 1f, ShowTime));

        // The hold time between fade-in and fade-out; with the defaults it is 1.0 - 0.3 - 0.2 =
        // 0.5 seconds.
        float time = TotalTime - ShowTime - FadeTime;

        textSeq.AppendInterval(time);
        iconeSeq.AppendInterval(time);
        frameSeq.AppendInterval(time);

        textSeq.Append(DOTween.ToAlpha(() => TextMesh.color, x => TextMesh.color = x, 0f, FadeTime));
        iconeSeq.Append(DOTween.ToAlpha(() => SpriteRenderer.color, x => SpriteRenderer.color = x, 0f, FadeTime));
        frameSeq.Append(DOTween.ToAlpha(() => FrameRenderer.color, x => FrameRenderer.color = x, 0f, FadeTime));

        var Sequence = DOTween.Sequence();
        Sequence.AppendInterval(delay * Interval);
        Sequence.Append(transform.GetChild(0).DOLocalMoveY(100f, TotalTime));

        // This matches the end of the sequences: with delay 2 and Interval 1 the fade-in starts at
        // 2 s, and the fade-out ends and the object is destroyed at 3 s.
        Destroy(gameObject, TotalTime + (delay * Interval));


    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the notice upright even when its parent rotates.
        transform.rotation = Quaternion.identity;
    }
}
