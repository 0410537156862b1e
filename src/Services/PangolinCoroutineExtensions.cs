/*
 * Starts a coroutine on a MonoBehaviour inside a wrapper that logs, under the given name, how many
 * frames the coroutine ran.
 */
using System.Collections;
using UnityEngine;

public static class PangolinCoroutineExtensions
{
    public static Coroutine StartProfiledCoroutine(this MonoBehaviour owner, string name, IEnumerator routine)
    {
        return owner.StartCoroutine(Profiled(name, routine));
    }

    // Logs how many frames the routine took.
    static IEnumerator Profiled(string name, IEnumerator routine)
    {
        int start = Time.frameCount;
        // Yielding the enumerator runs it as a nested coroutine to completion. If the owner stops
        // the wrapper first, the log line is never written.
        yield return routine;
        com.torvinex.logger.LogMessage.LogCh("coroutine", name, "took", Time.frameCount - start, "frames");
    }
}
