// Replacement for the LeanTween tween asset: scales an object frame by frame along an ease.
using UnityEngine;

public enum LeanTweenType { linear, easeOutBack }

public class LTDescr
{
    internal LeanTweenType ease;

    public LTDescr setEase(LeanTweenType ease)
    {
        this.ease = ease;
        return this;
    }

    // Progress along the ease at t from 0 to 1; easeOutBack overshoots, then settles on 1.
    internal float Eased(float t)
    {
        const float c = 1.70158f;
        float u = t - 1;
        return ease == LeanTweenType.easeOutBack ? 1 + (c + 1) * u * u * u + c * u * u : t;
    }
}

public static class LeanTween
{
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var tween = new LTDescr();
        Vector3 from = gameObject.transform.localScale;
        float t = 0;
        Engine.timers.Add((gameObject, tween, () =>
        {
            t = Mathf.MoveTowards(t, 1, Time.deltaTime / time);
            gameObject.transform.localScale = t < 1 ? from + (to - from) * tween.Eased(t) : to;
            return t < 1;
        }));
        return tween;
    }
}
