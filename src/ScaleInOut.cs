/*
 * Scales its object in and out with DOTween: In grows it from From to the scale it had when it woke,
 * after Delay; Out shrinks it back to From, after DelayOut. Start plays In unless a caller has
 * started an animation already.
 */
using UnityEngine;
using DG.Tweening;
using fenladex.gui;

public class ScaleInOut : Anim
{
    public Vector3 From = Vector3.zero;
    public float Duration = 0.25f;
    public float Delay;
    public float DelayOut;

    Vector3 ownScale;
    Tweener tween;
    bool started;

    void Awake()
    {
        ownScale = transform.localScale;
    }

    void Start()
    {
        if (!started)
        {
            StartAnim();
        }
    }

    public void StartAnim()
    {
        StartAnim(InOut.In);
    }

    public override void StartAnim(InOut inOut, bool immediate = false)
    {
        started = true;
        if (tween != null)
        {
            tween.Kill();
            tween = null;
        }

        Vector3 to = inOut == InOut.In ? ownScale : From;
        if (immediate)
        {
            transform.localScale = to;
            return;
        }

        if (inOut == InOut.In)
        {
            transform.localScale = From;
        }
        tween = transform.DOScale(to, Duration)
            .SetDelay(inOut == InOut.In ? Delay : DelayOut)
            .SetEase(inOut == InOut.In ? Ease.OutCubic : Ease.InCubic);
    }
}
