/*
 * A MonoBehaviour host for the runner interface. StopAllCoroutines and gameObject come from
 * MonoBehaviour, so only the profiled start is written here.
 */
using System.Collections;
using UnityEngine;

public interface IPangolinCoroutineRunner
{
    Coroutine StartProfiledCoroutine(string name, IEnumerator routine);
    void StopAllCoroutines();
    GameObject gameObject { get; }
}

public class PangolinCoroutineRunner : MonoBehaviour, IPangolinCoroutineRunner
{
    public Coroutine StartProfiledCoroutine(string name, IEnumerator routine)
    {
        return PangolinCoroutineExtensions.StartProfiledCoroutine(this, name, routine);
    }
}
