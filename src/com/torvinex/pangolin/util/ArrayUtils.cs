/*
 * Finds an array element by predicate, giving default(T) when none matches, and tweens an integer
 * shown in a Text between two values.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace com.torvinex.pangolin.util
{
    public static class ArrayUtils
    {
        public static T Find<T>(T[] array, Predicate<T> match)
        {
            return Array.Find(array, match);
        }
    }

    public static class TextTweenExtensions
    {
        public static Tweener DoCountText(this Text text, int from, int to, float duration, string format)
        {
            float value = from;
            text.text = string.Format(format, from);
            // value keeps the unrounded float between steps, and each update shows it rounded; for
            // example, going from 0 to 10, a step at 3.4 shows 3.
            return DOTween.To(() => value, x => text.text = string.Format(format, Mathf.RoundToInt(value = x)), to, duration);
        }
    }
}
