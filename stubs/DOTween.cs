// Stand-in for DOTween (DG.Tweening): the tweens, sequences and eases the scripts call.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public enum Ease
{
    OutQuad,
    InQuad,
    OutBack,
}

public class Tween
{
    internal Component m_target;
    internal readonly Queue<object> m_items = new Queue<object>();
    private Ease m_ease;

    public Tween SetEase(Ease ease)
    {
        m_ease = ease;
        return this;
    }

    // Reads the start value on the first step, and ends on the end value.
    internal static Tween To<T>(Component target, float duration, Func<T> get, Action<T> set, Func<T, float, T> lerp)
    {
        Tween tween = new Tween { m_target = target };
        (T from, float elapsed) = (default, -1);
        tween.m_items.Enqueue((Func<float, bool>)(deltaTime =>
        {
            (from, elapsed) = elapsed < 0 ? (get(), 0) : (from, elapsed);
            elapsed = Math.Min(elapsed + deltaTime, duration);
            float t = duration > 0 ? elapsed / duration : 1;
            float u = t - 1;
            set(lerp(from, tween.m_ease == Ease.InQuad ? t * t : tween.m_ease == Ease.OutBack ? 1 + 2.70158f * u * u * u + 1.70158f * u * u : t * (2 - t)));
            return t >= 1;
        }));
        return DOTween.Play(tween);
    }

    // Runs the items one after another; a callback takes no time.
    internal bool Step(float deltaTime)
    {
        while (m_items.Count > 0)
        {
            if (m_items.Peek() is Action callback)
            {
                callback();
            }
            else if (((Func<float, bool>)m_items.Peek())(deltaTime))
            {
                // Time left over when an item finishes is dropped rather than passed to the next
                // item, so a sequence runs a little longer than the sum of its tweens; DOTween's
                // sequences carry the rest over.
                deltaTime = 0;
            }
            else
            {
                return false;
            }
            m_items.Dequeue();
        }
        return true;
    }
}

public class Sequence : Tween
{
    public Sequence Append(Tween tween)
    {
        DOTween.Tweens.Remove(tween);
        m_items.Enqueue((Func<float, bool>)tween.Step);
        return this;
    }

    public Sequence AppendCallback(Action callback)
    {
        m_items.Enqueue(callback);
        return this;
    }
}

public static class DOTween
{
    private static TweenRunner s_runner;

    internal static List<Tween> Tweens => (s_runner ? s_runner : s_runner = new GameObject("[DOTween]").AddComponent<TweenRunner>()).m_tweens;

    public static Sequence Sequence() => Play(new Sequence());

    internal static T Play<T>(T tween) where T : Tween
    {
        Tweens.Add(tween);
        return tween;
    }
}

internal class TweenRunner : MonoBehaviour
{
    internal readonly List<Tween> m_tweens = new List<Tween>();

    private void Update()
    {
        foreach (Tween tween in m_tweens.ToArray())
        {
            if (m_tweens.Contains(tween) && tween.Step(Time.deltaTime))
            {
                m_tweens.Remove(tween);
            }
        }
    }
}

public static class ShortcutExtensions
{
    public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration) => Tween.To(target, duration, () => target.color, v => target.color = v, (from, t) => Color.Lerp(from, endValue, t));

    public static Tween DOColor(this Camera target, Color endValue, float duration) => Tween.To(target, duration, () => target.backgroundColor, v => target.backgroundColor = v, (from, t) => Color.Lerp(from, endValue, t));

    public static Tween DOOrthoSize(this Camera target, float endValue, float duration) => Tween.To(target, duration, () => target.orthographicSize, v => target.orthographicSize = v, (from, t) => from * (1 - t) + endValue * t);

    public static Tween DORotate(this Transform target, Vector3 endValue, float duration) => Tween.To(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, (from, t) => Vector3.Lerp(from, endValue, t));

    public static Tween DOMoveY(this Transform target, float endValue, float duration) => Tween.To(target, duration, () => target.position.y, v => target.position = target.position with { y = v }, (from, t) => from * (1 - t) + endValue * t);

    public static void DOKill(this Component target) => DOTween.Tweens.RemoveAll(tween => tween.m_target == target);
}
